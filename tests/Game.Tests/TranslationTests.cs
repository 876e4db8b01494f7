/*
 * Switches the translation language and reads texts back through SetText, the class-name lookup
 * and GetTranslationFor. Under FR, known keys give French, while QUIT_GAME_ASK still gives
 * English. Under the unknown code XX, lookups give English, and an unknown key comes back
 * unchanged.
 */
using TMPro;
using Xunit;

namespace Game.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void TextsComeFromTheChosenLanguageOrElseTheFirstAndAnUnknownKeyShowsTheKey()
        {
            GameHost.ResetEngine();
            TextMeshProUGUI text = GameHost.Make<TextMeshProUGUI>();

            TranslationBase.Instance.ChangeLangage("FR");
            TranslationBase.SetText(text, "YES");
            Assert.Equal("Oui", text.text);
            Assert.Equal("Guerrier", HeroesTranslation.GetClassName(HeroClass.Warrior));
            Assert.Equal("Quit the game?", TranslationBase.Instance.GetTranslationFor("QUIT_GAME_ASK"));

            TranslationBase.Instance.ChangeLangage("XX");
            // SetText on the component is given a bare key, yet the assertion expects the
            // translated text, so the key is resolved there too.
            text.SetText("NO");
            Assert.Equal("No", text.text);
            // The English text keeps its {0} placeholder, so string.Format can insert the XP
            // amount.
            Assert.Equal("Release this leader for 30 XP?", string.Format(TranslationBase.Instance.GetTranslationFor("LEADER_DELETE"), 30));
            Assert.Equal("NOT_A_KEY", TranslationBase.Instance.GetTranslationFor("NOT_A_KEY"));
        }
    }
}
