/*
 * Drives the tutorials step by step and checks game state between steps. Click sends script lines
 * such as "call Type.Method" to Example.Clicks.Run, and Engine.Wait and Engine.WaitFor advance the
 * engine. The first test boots a fresh game and plays the intro into the scripted tutorial fight.
 * It checks where the game pauses and resumes, the target's life at each hint, and that the
 * victory raises the saved tutorial step and pays enough gems for a summon. The second test
 * replays a whole menu-to-game-over script from a save at tutorial step 3, then checks the saved
 * step, the leader's level and that no run save is left.
 */
using System.IO;
using System.Linq;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;
using Xunit;
using static com.pelnerix.dts.GlobalSave.Types;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Takes one line in the same syntax as the lines passed to GameHost.Run, such as "call
        /// CanvasTutoMessage.OnClick".
        /// </summary>
        static void Click(string line)
        {
            Example.Clicks.Run(line);
        }

        static string Translated(string key)
        {
            // Uses the currently chosen language, so comparisons made with it match what the
            // message canvas shows.
            return TranslationBase.Instance.GetTranslationFor(key);
        }

        /// <summary>The text of the tutorial message once it is fully typed; null when none shows.</summary>
        static string Message()
        {
            CanvasTutoMessage message = Object.FindObjectOfType<CanvasTutoMessage>();
            if (message == null)
            {
                return null;
            }
            // Waits up to three seconds for the typing to finish so the text read is the whole
            // message, failing the test if it never completes.
            Assert.True(Engine.WaitFor(() => message.TextDisplayed(), 3f));
            return message.Text.text.Trim();
        }

        static void WaitMessage(string key, float seconds)
        {
            // Polls until a message canvas exists and its full text equals the key's translation;
            // the key is passed as the assertion message so a timeout names the hint that never
            // came.
            Assert.True(Engine.WaitFor(() => Object.FindObjectOfType<CanvasTutoMessage>() != null && Message() == Translated(key), seconds), key);
        }

        [Fact]
        public void FirstRunTeachesTheMoveThenPausesTheScriptedFightForEachHintAndItsVictoryAdvancesTheStep()
        {
            // Boot returns once the start screen exists; the two NextPhase calls and their waits
            // then step through the intro before the tutorial start button is clicked.
            GameHost.Boot(() => Object.FindObjectOfType<GameStartScreen>() != null);
            Engine.Wait(1f);
            Click("call GameStartScreen.NextPhase");
            Engine.Wait(1f);
            Click("call GameStartScreen.NextPhase");
            Engine.Wait(3f);
            Click("call GameStartScreen.OnClickStartTuto");
            // The event is matched by type name, and the null-conditional keeps the check false
            // while no event is set yet.
            Assert.True(Engine.WaitFor(() => MainGameplay.Instance != null && MainGameplay.Instance.CurrentEvent?.GetType().Name == "Tutorial0GameEvent", 5f));

            // The greeting stays until it is tapped; only the warrior is on the board.
            WaitMessage("ADV_1_TUTO_HELLO", 5f);
            // A two-second wait with the same message still showing proves the greeting does not
            // advance on its own.
            Engine.Wait(2f);
            Assert.Equal(Translated("ADV_1_TUTO_HELLO"), Message());
            MainGameplay game = MainGameplay.Instance;
            HeroGroupView warrior = game.GetGroup(HeroClass.Warrior);
            HeroGroupView magician = game.GetGroup(HeroClass.FireMagician);
            // A null case means the group is not placed on the board yet.
            Assert.Null(magician.GetCase());
            Assert.Null(game.GetGroup(HeroClass.Archer).GetCase());
            Click("call CanvasTutoMessage.OnClick");
            WaitMessage("ADV_1_TUTO_MOVE", 2f);

            // Walking onto the floor button on case (2, 1) opens the door to the scripted fight.
            GameHost.Swipe(warrior.GetCase(), 0, 1);
            GameHost.Swipe(warrior.GetCase(), 1, 0);
            // The fight is ready once there is exactly one enemy and the timer is blocked, which
            // freezes the fight until the hints release it.
            Assert.True(Engine.WaitFor(() => game.CurrentEvent?.GetType().Name == "TutorialFakeFight" && game.Enemies.Count == 1 && game.BlockTimer, 10f));
            EnemyView target = game.Enemies[0];
            Assert.Equal(1200f, target.LifeMax);
            // Same-instance check: the warrior's case must be the board's object at (2, 0), not an
            // equal copy.
            Assert.Same(game.Board.GetCaseAt(2, 0), warrior.GetCase());

            // The front line, then the whole team: the game holds still until the message is tapped.
            GameHost.Swipe(warrior.GetCase(), 0, 1);
            GameHost.Swipe(warrior.GetCase(), 0, 1);
            WaitMessage("ADV_1_TUTO_ALLTEAM", 6f);
            Assert.True(TutorialManager.IsGamePaused());
            // While paused the target cannot be hit, and by now the magician has joined the board.
            Assert.False(target.Attackable);
            Assert.NotNull(magician.GetCase());
            float life = target.Life;
            Engine.Wait(2f);
            // Unchanged life after two seconds of engine time shows nothing is dealing damage
            // during the pause.
            Assert.Equal(life, target.Life);
            Assert.True(TutorialManager.IsGamePaused());
            Click("call CanvasTutoMessage.OnClick");
            Assert.True(Engine.WaitFor(() => !TutorialManager.IsGamePaused(), 3f));
            Assert.True(target.Attackable);
            // Tapping the message both unpauses the game and lifts the timer block set when the
            // fight began.
            Assert.False(game.BlockTimer);

            // Full mana pauses again and leaves the target at 350 until the spell is cast.
            WaitMessage("ADV_1_TUTO_SPELL_RDY", 20f);
            Assert.True(TutorialManager.IsGamePaused());
            // The fight is held at 350 life while the spell hint shows, so the spell is what is
            // left to bring it down.
            Assert.Equal(350f, target.Life);
            Engine.Wait(2f);
            Assert.True(TutorialManager.IsGamePaused());
            GameHost.Tap(magician);
            // Mana below 100 right after the tap shows the spell was spent.
            Assert.True(magician.Mana < 100f);
            Assert.True(Engine.WaitFor(() => !TutorialManager.IsGamePaused(), 3f));

            Assert.True(Engine.WaitFor(() => MainGameplayUI.Instance.PanelLittleVictory.activeSelf, 40f));
            // Among the recorded encounters, one must hold exactly one enemy, the tutorial target.
            Assert.Contains(PlayerGameplay.Instance.Encounters, e => e.Enemies.SequenceEqual(new[] { EnemyType.TargetTuto }));
            // Winning the fight alone leaves the step at 0; only moving to the next world advances
            // it.
            Assert.Equal(0, PlayerGameplay.Instance.TutorialStep);
            Click("call MainGameplayUI.OnClickGo");
            Engine.Wait(1f);
            Assert.True(MainGameplayUI.Instance.ChooseDestinationParent.activeSelf);

            // The tutorial adventure's victory moves the menu tutorial on to its first step.
            Click("call MainGameplay.GameHistory.NextWorld");
            Assert.True(Engine.WaitFor(() => PlayerGameplay.Instance.TutorialStep == (int)TutorialUI.TutorialState.Victory, 10f));
            // The saved global file agrees: Victory is stored as step 1.
            Assert.Equal(1, GameHost.GlobalOf(Application.persistentDataPath).TutorialStep);
            // The victory's achievements pay for the summon that the menu tutorial asks for next.
            int summonPrice = Resources.Load<GameObject>("UI/ShopCanvas").GetComponent<ShopCanvas>().PriceLootBoxes[0];
            Assert.True(Engine.WaitFor(() => MainGameplayUI.Instance.CanvasGameOver.ParentPanelAchievements.activeSelf, 5f));
            // Achievements are shown first, and by then the saved gems must cover one summon.
            Assert.True(GameHost.GlobalOf(Application.persistentDataPath).Gems >= summonPrice);
        }

        [Fact]
        public void FirstGameOverAfterTheMenuTutorialTeachesLeaderXPAndHandsTheMenuItsLastStep()
        {
            string folder = GameHost.NewSaveFolder();
            // Starts at tutorial step 3 with one level-1 warrior leader, so the game-over tutorial
            // is the next step the menu reaches.
            var save = new GlobalSave { GameVersion = 104, TutorialStep = 3, Gems = 85, Crowns = 3, CurrentAdventure = 1 };
            save.LeadersUnlocked.Add(new LeaderGenerated { Type = 0, HeroClass = (int)HeroClass.Warrior, Name = "Sir Berge-Flan", LifeMax = 100, Life = 100, Attack = 10, Level = 1, Capacity = (int)CapacityType.LeaderCommonCapacityDamage });
            Directory.CreateDirectory(Path.Combine(folder, "save", "slot0"));
            File.WriteAllBytes(Path.Combine(folder, "save", "slot0", "globalSave.dat"), save.ToByteArray());

            // The script picks the second adventure and taps through its hints, then starts with
            // the warrior's team and enters two map nodes. The AreaDamage calls of 9999 on hero
            // groups 3, 2 and 1 lead into the game-over screen, whose gem and leader pages are
            // then clicked through along with their hints.
            string output = GameHost.Run(folder,
                "wait 3", "call MainMenuScene.ClickAdventure", "wait 1", "call AdventureSelectorUI#2.Click", "wait 2",
                "call CanvasTutoMessage.OnClick", "wait 2", "call PrepareAdventureScene.ShowClassInformation 2", "wait 1",
                "call CanvasTutoMessage.OnClick", "call CanvasTutoMessage.OnClick", "wait 1",
                "call PrepareAdventureScene.StartAdventure", "wait 1", "call TeamBuildingLeaderScene.OnClickNext", "wait 2",
                "call MainGameplayUI.OnClickGo", "wait 1", "call LocationNodeTarget.OnClick", "wait 20",
                "call MainGameplayUI.OnClickGo", "wait 1", "call LocationNodeTarget.OnClick", "wait 6",
                "call HeroGroupView#3.AreaDamage 9999", "call HeroGroupView#2.AreaDamage 9999", "call HeroGroupView#1.AreaDamage 9999", "wait 4",
                "call CanvasGameOver.ClickNextGems", "wait 2",
                "call CanvasTutoMessage.OnClick", "call CanvasTutoMessage.OnClick", "wait 3",
                "call CanvasTutoMessage.OnClick", "call CanvasTutoMessage.OnClick", "wait 3",
                "call CanvasTutoMessage.OnClick", "call CanvasTutoMessage.OnClick", "wait 3",
                "call CanvasGameOver.ClickNextLeader", "wait 2");

            Assert.DoesNotContain("Exception", output);
            // Only the last "== scene" line counts: the run must end back on the main menu.
            Assert.EndsWith("== scene MainMenu", output.Split('\n').Last(l => l.StartsWith("== scene ")).Trim());
            GlobalSave after = GameHost.GlobalOf(folder);
            // The game-over tutorial moves the saved step from 3 to 5.
            Assert.Equal(5, after.TutorialStep);
            LeaderGenerated leader = after.LeadersUnlocked.Single();
            // The game-over XP takes the single leader from level 1 to 2.
            Assert.Equal(2, leader.Level);
            // Ending the run deletes the run save, so the next start does not resume it.
            Assert.False(File.Exists(Path.Combine(folder, "save", "slot0", "runSave.dat")));
        }
    }
}
