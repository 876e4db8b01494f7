using System.Globalization;
using TMPro;
using TranslationUtlity;
using UnityEngine;

/// <summary>
/// Texts in the chosen language, from the translation data in Resources; a key with no text shows
/// the key itself.
/// </summary>
public static class TranslationBase
{
    private static TranslationData s_instance;

    public static TranslationData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = Resources.Load<TranslationData>("Translations");
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The two-letter code of the device's language.
    /// </summary>
    public static string LanguageCode()
    {
        return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
    }

    public static void SetText(this TextMeshProUGUI text, string key, params object[] args)
    {
        text.text = Instance.GetTranslationFor(key, args);
    }

    public static void SetTextAlreadyTranslated(this TextMeshProUGUI text, string value)
    {
        text.text = value;
    }
}
