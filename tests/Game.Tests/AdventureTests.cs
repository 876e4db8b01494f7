/*
 * Drives the game end to end through scripted sessions and checks what it saves. Player writes a
 * protobuf global save into a fresh folder. GameHost.Run plays a list of "wait" and "call"
 * commands against that folder and returns the text output. GlobalOf and RunOf then read the
 * global and run saves back. Assertions check that output (analytics lines and the "== scene"
 * lines, read as the sequence of scenes) and the saved gems, crowns, unlocks, teams and run
 * effects. Two tests run no session: they reset the engine, build only the objects they need and
 * call them directly.
 */
using System;
using System.IO;
using System.Linq;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;
using Xunit;
using static com.pelnerix.dts.GlobalSave.Types;

namespace Game.Tests
{
    public class AdventureTests
    {
        /// <summary>A save folder of a player past the menu tutorial, at the current game version.</summary>
        static string Player(Action<GlobalSave> setup = null)
        {
            string folder = GameHost.NewSaveFolder();
            // TutorialStep is set to int.MaxValue so any step comparison treats the tutorial as
            // finished; a test that wants the tutorial state overrides it through setup.
            var save = new GlobalSave { TutorialStep = int.MaxValue, GameVersion = 104 };
            // setup runs before serialization, so whatever it changes is part of the bytes the
            // game reads at start.
            setup?.Invoke(save);
            Directory.CreateDirectory(Path.Combine(folder, "save", "slot0"));
            // The save goes to slot0 as protobuf bytes from Google.Protobuf's ToByteArray, in the
            // folder layout the session is run against.
            File.WriteAllBytes(Path.Combine(folder, "save", "slot0", "globalSave.dat"), save.ToByteArray());
            return folder;
        }

        /// <summary>
        /// Shared opening for tests that need adventure 2 in play: menu, the third selector,
        /// preparation, then the leader screen, with waits between scene changes.
        /// </summary>
        static readonly string[] ToAdventure2Run =
        {
            "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
            "call AdventureSelectorUI#2.Click", "wait 1",
            "call PrepareAdventureScene.StartAdventure", "wait 1",
            "call TeamBuildingLeaderScene.OnClickNext", "wait 2",
        };

        [Fact]
        public void BoughtChapterUnlocksItsTeamsAndEffectsAndItsAdventureStarts()
        {
            string folder = Player(s => { s.Gems = 500; s.Crowns = 3; });

            // Opens the chooser, turns to the next page, buys the chapter there, then opens that
            // chapter's adventure.
            string output = GameHost.Run(folder, "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call ChooseAdventureScene.NextPage", "call ChooseAdventureScene.OnClickBuyChapter", "wait 2",
                "call AdventureSelectorUI#2.Click", "wait 1");

            // The analytics line records the purchase; 500 gems before and 50 after give the 450
            // it reports.
            Assert.Contains("Analytics UnlockChapter 1, 450, 3", output);
            Assert.Contains("== scene PrepareAdventure", output);
            GlobalSave save = GameHost.GlobalOf(folder);
            Assert.Equal(50, save.Gems);
            // ChaptersUnlocked may hold its entries in any order, so it is sorted before the
            // comparison.
            Assert.Equal(new[] { 0, 1 }, save.ChaptersUnlocked.OrderBy(c => c));
            // Buying the chapter must leave compositions 0 through 7 unlocked, eight in all.
            Assert.Equal(Enumerable.Range(0, 8), save.CompositionsUnlocked.OrderBy(c => c));
            Assert.Contains((int)RunEffectType.HarderFight, save.RunEffectsUnlocked);
            Assert.DoesNotContain((int)RunEffectType.Oneshot, save.RunEffectsUnlocked);
            // The adventure reached after the purchase is stored as the current one, index 7.
            Assert.Equal(7, save.CurrentAdventure);
        }

        [Fact]
        public void ChapterOpensFreeAtItsCrownsAndStaysShutWithTooFewGems()
        {
            // 499 gems with 1 crown must not buy the chapter, though the test above paid 450 at 3
            // crowns.
            string poor = Player(s => { s.Gems = 499; s.Crowns = 1; });
            string output = GameHost.Run(poor, "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call ChooseAdventureScene.NextPage", "call ChooseAdventureScene.OnClickBuyChapter", "wait 1",
                "call ChooseAdventureScene.PreviousPage", "call AdventureSelectorUI#2.Click", "wait 1");
            // No purchase is logged, the gems stay at 499, and neither chapter 1 nor composition 4
            // is unlocked.
            Assert.DoesNotContain("Analytics UnlockChapter", output);
            Assert.Equal(499, GameHost.GlobalOf(poor).Gems);
            Assert.DoesNotContain(1, GameHost.GlobalOf(poor).ChaptersUnlocked);
            Assert.DoesNotContain(4, GameHost.GlobalOf(poor).CompositionsUnlocked);

            // With 6 crowns and no gems set, the chapter must open without a purchase.
            string crowned = Player(s => s.Crowns = 6);
            GameHost.Run(crowned, "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call ChooseAdventureScene.NextPage", "call AdventureSelectorUI#2.Click", "wait 1");
            Assert.Contains(1, GameHost.GlobalOf(crowned).ChaptersUnlocked);
            Assert.Contains(4, GameHost.GlobalOf(crowned).CompositionsUnlocked);
            // Gems stay 0, which shows the chapter was not paid for.
            Assert.Equal(0, GameHost.GlobalOf(crowned).Gems);
        }

        [Fact]
        public void StartedAdventureGoesToTheRunOrToTheTeamChoice()
        {
            // TutorialStep 0 puts the player back inside the tutorial.
            string folder = Player(s => s.TutorialStep = 0);

            string output = GameHost.Run(folder, "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call AdventureSelectorUI.Click", "wait 2");

            // In the tutorial, picking the adventure goes straight into gameplay and skips the
            // preparation scene.
            Assert.Contains("== scene MainGameplay", output);
            Assert.DoesNotContain("== scene PrepareAdventure", output);
            Assert.DoesNotContain("Exception", output);
            // The adventure the tutorial starts is saved as current adventure 1.
            Assert.Equal(1, GameHost.GlobalOf(folder).CurrentAdventure);

            // Outside the tutorial the same adventure list leads through run effects, team choice,
            // preparation and leaders instead.
            folder = Player(s => s.Crowns = 1);
            output = GameHost.Run(folder, "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call AdventureSelectorUI#5.Click", "call CanvasRunEffectAventure.OnClickNext", "wait 1",
                "call CompositionUI#2.Click", "call TeamBuildingScene.OnClickNext", "wait 1",
                "call PrepareAdventureScene.StartAdventure", "wait 1", "call TeamBuildingLeaderScene.OnClickNext", "wait 1");
            Assert.Contains("== scene TeamBuilding", output);
            RunSave run = GameHost.RunOf(folder);
            // Composition 2 must give this class order, and the run must carry HarderFight as its
            // only effect.
            Assert.Equal(new[] { HeroClass.Warrior, HeroClass.FireMagician, HeroClass.Healer }, run.Groups.Select(g => (HeroClass)g.HeroClass));
            Assert.Equal(new[] { (int)RunEffectType.HarderFight }, run.RunEffectIndexes.ToArray());
        }

        [Fact]
        public void ChosenRunEffectsAreHandedToTheRun()
        {
            string folder = Player(s => s.ClassicModeUnlocked = true);

            // In classic mode the first effect row is clicked once and the second three times
            // before moving on.
            GameHost.Run(folder, "wait 3", "call MainMenuScene.OnClickClassicMenu", "call MainMenuScene.OnClickClassicNormal", "wait 1",
                "call RunEffectDescriptionUI#1.OnClick", "call RunEffectDescriptionUI#2.OnClick", "call RunEffectDescriptionUI#2.OnClick",
                "call RunEffectDescriptionUI#2.OnClick", "call CanvasRunEffectSelection.OnClickNext",
                "call TeamBuildingScene.OnClickNext", "wait 1", "call TeamBuildingLeaderScene.OnClickNext", "wait 1");

            // The run must get exactly TripleGold then HarderFight, so the clicks on the second
            // row leave it chosen.
            Assert.Equal(new[] { (int)RunEffectType.TripleGold, (int)RunEffectType.HarderFight }, GameHost.RunOf(folder).RunEffectIndexes.ToArray());
        }

        [Fact]
        public void AdventureEffectsShowOnlyTheirOwnMultiplier()
        {
            // The engine is reset and only the effect manager and the canvas are built, with no
            // scene or save.
            GameHost.ResetEngine();
            Engine.Build(() => UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Managers/RunEffectManager")));
            CanvasRunEffectAventure canvas = null;
            Engine.Build(() => canvas = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/CanvasRunEffectAventure")).GetComponent<CanvasRunEffectAventure>());
            var two = ScriptableObject.CreateInstance<AdventureInformation>();
            two.RunEffects.AddRange(new[] { RunEffectType.NoItems, RunEffectType.MoreLuckAndPotion });
            var one = ScriptableObject.CreateInstance<AdventureInformation>();
            one.RunEffects.Add(RunEffectType.Oneshot);

            // Two effects give 105% and the single Oneshot effect gives 200%.
            canvas.Initialize(two, false);
            Assert.Equal("105%", canvas.MultiplierText.text);
            canvas.Initialize(one, false);
            Assert.Equal("200%", canvas.MultiplierText.text);
            // Going back to the two-effect adventure must give 105% again, so the multiplier is
            // rebuilt on each Initialize, not added to the last one.
            canvas.Initialize(two, false);
            Assert.Equal("105%", canvas.MultiplierText.text);
            // Re-initializing must leave every effect row active, inactive ones included.
            Assert.All(canvas.ContentParent.GetComponentsInChildren<RunEffectDescriptionUI>(true), row => Assert.True(row.gameObject.activeSelf));
        }

        [Fact]
        public void PrepareGoesOnToLeadersAndBackToTheChooser()
        {
            string output = GameHost.Run(Player(s => s.Crowns = 1), "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call AdventureSelectorUI#2.Click", "wait 1", "call PrepareAdventureScene.ShowClassInformation 1", "wait 0.5",
                "call PrepareAdventureScene.StartAdventure", "wait 1",
                "call TeamBuildingLeaderScene.OnClickBack", "wait 1",
                "call PrepareAdventureScene.OnClickBack", "wait 1");

            // "== scene " is 9 characters, so Substring(9) leaves the scene name; the names are
            // joined with commas.
            string scenes = string.Join(",", output.Split('\n').Where(l => l.StartsWith("== scene ")).Select(l => l.Substring(9).Trim()));
            // EndsWith is used because the scenes loaded before the chooser come ahead of this
            // tail.
            Assert.EndsWith("ChooseAdventure,PrepareAdventure,TeamBuildingLeader,PrepareAdventure,ChooseAdventure", scenes);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void TeamAndLeaderChosenMakeTheRunSave()
        {
            string folder = Player(s =>
            {
                s.ClassicModeUnlocked = true;
                // The save holds one unlocked warrior leader at level 2, so the leader screen has
                // something to offer.
                s.LeadersUnlocked.Add(new LeaderGenerated { Type = 1, HeroClass = (int)HeroClass.Warrior, Level = 2, LifeMax = 100, Life = 100, Attack = 10, Name = "Sir Gauvin" });
            });

            string output = GameHost.Run(folder, "wait 3", "call MainMenuScene.OnClickClassicMenu", "call MainMenuScene.OnClickClassicNormal", "wait 1",
                "call CanvasRunEffectSelection.OnClickNext", "call CompositionUI#1.Click", "call TeamBuildingScene.OnClickNext", "wait 1",
                "call TeamBuildingLeaderScene.OnClickNext", "wait 1");

            Assert.Contains("== scene MainGameplay", output);
            RunSave run = GameHost.RunOf(folder);
            // Composition 1 must give warrior, archer and fire magician in that order.
            Assert.Equal(new[] { HeroClass.Warrior, HeroClass.Archer, HeroClass.FireMagician }, run.Groups.Select(g => (HeroClass)g.HeroClass));
            // The unlocked leader is carried into the run as its only leader.
            Assert.Equal("Sir Gauvin", Assert.Single(run.Leaders).Name);
            // A new classic run starts at world 0.
            Assert.Equal(0, run.WorldIndex);
        }

        [Fact]
        public void LeaderCanBeLeftOutAndDailyAndShopScenesLoad()
        {
            string folder = Player(s => { s.Crowns = 1; s.LeadersUnlocked.Add(new LeaderGenerated { Type = 1, HeroClass = (int)HeroClass.Warrior, Level = 1, Name = "Sir Gauvin" }); });
            // Clicking leader 0 before Next deselects it, so the run starts with no leader.
            string output = GameHost.Run(folder, "wait 3", "call MainMenuScene.ClickAdventure", "wait 1",
                "call AdventureSelectorUI#2.Click", "wait 1", "call PrepareAdventureScene.StartAdventure", "wait 1",
                "call TeamBuildingLeaderScene.OnClickLeader 0", "call TeamBuildingLeaderScene.OnClickNext", "wait 1");
            Assert.Contains("== scene MainGameplay", output);
            Assert.Empty(GameHost.RunOf(folder).Leaders);

            // Runs the daily challenge through team building and preparation and back, then opens
            // the teams shop and leaves it with Escape.
            output = GameHost.Run(Player(), "wait 3", "call MainMenuScene.OnClickClassicMenu", "call MainMenuScene.OnClickClassicDaily", "wait 0.5",
                "call CanvasRunEffectAventure.OnClickNext", "wait 1", "call TeamBuildingScene.OnClickNext", "wait 1",
                "call PrepareAdventureScene.OnClickBack", "wait 1", "call TeamBuildingScene.OnClickBack", "wait 1",
                "call MainMenuScene.ClickTeams", "wait 1", "call Input.PressKey Escape", "wait 1");
            string scenes = string.Join(",", output.Split('\n').Where(l => l.StartsWith("== scene ")).Select(l => l.Substring(9).Trim()));
            // Scene order must show each back button and the Escape key returning to the scene
            // before.
            Assert.EndsWith("MainMenu,TeamBuilding,PrepareAdventure,TeamBuilding,MainMenu,TeamsShop,MainMenu", scenes);
            Assert.DoesNotContain("! ", output);
        }

        [Fact]
        public void VictoryClosesValidatedAchievementsForCrownsAndGems()
        {
            string folder = Player(s => { s.Crowns = 1; s.Gems = 100; });

            // After reaching adventure 2, three heroes each take one point of forced damage, then
            // the world is finished.
            GameHost.Run(folder, ToAdventure2Run.Concat(new[]
            {
                "call HeroView.ForceDamage 1", "call HeroView#4.ForceDamage 1", "call HeroView#7.ForceDamage 1",
                "call MainGameplay.GameHistory.NextWorld", "wait 3",
            }).ToArray());

            GlobalSave save = GameHost.GlobalOf(folder);
            // The adventure state is picked by its level index, 2, since the save keeps several
            // adventures.
            AdventureState state = save.Adventures.Single(a => a.LevelIndex == 2);
            // The forced damage fails the second achievement only; the other two are validated.
            Assert.Equal(new[] { AchievementCompletion.Done, AchievementCompletion.Fail, AchievementCompletion.Done },
                state.Achievements.Select(a => (AchievementCompletion)a.CompletionState));
            // The third achievement records a count of 3.
            Assert.Equal(3, state.Achievements[2].AchievementCount);
            // Crowns go from 1 to 3 and gems from 100 to 140, matching the two achievements done.
            Assert.Equal(3, save.Crowns);
            Assert.Equal(140, save.Gems);
        }

        [Fact]
        public void AchievementRulesKeepFailuresClosingsAndSeveralRunCounts()
        {
            // The engine is reset and only the managers this rule test needs are built; player
            // starts with no crowns.
            GameHost.ResetEngine();
            GameHost.Make<SaveManager>();
            PlayerGameplay player = GameHost.Make<PlayerGameplay>();
            AdventureManager adventures = GameHost.Make<AdventureManager>();
            AchievementsManager achievements = GameHost.Make<AchievementsManager>();
            var adventure = ScriptableObject.CreateInstance<AdventureInformation>();
            adventure.LevelIndex = 3;
            // Three achievements: no hits, at most 2 hits, and 50 gold gathered over several runs.
            adventure.Achievements.Add(new AchievementInstance { Type = AchievementType.DontBeHit });
            adventure.Achievements.Add(new AchievementInstance { Type = AchievementType.DontBeHitXTimes, Value = 2 });
            adventure.Achievements.Add(new AchievementInstance { Type = AchievementType.GoldGainSeveralRun, Value = 50 });
            adventures.CurrentAdventure = adventure;
            achievements.ResetAchievements();
            achievements.ProgressTracker = new AchievementsProgressTracker();
            AchievementsProgressTracker tracker = achievements.ProgressTracker;
            // First run: two hits and 30 gold, then a win.
            tracker.AddHit(4);
            tracker.AddHit(4);
            tracker.AddGold(30);
            tracker.OnWin();
            // Being hit fails the no-hit achievement. Two hits stay within the limit of 2, so that
            // one is JustDone. Gold 30 is below 50, so the several-run one fails.
            achievements.ValidateAchievement(AchievementType.DontBeHit);
            achievements.CheckValueThenValidate(AchievementType.DontBeHitXTimes, tracker.HitCount);
            achievements.CheckValueThenValidate(AchievementType.GoldGainSeveralRun, tracker.GoldGainedTotal);
            Assert.Equal(AchievementCompletion.Fail, achievements.GetAchievementCompletion(0));
            Assert.Equal(AchievementCompletion.JustDone, achievements.GetAchievementCompletion(1));
            Assert.Equal(AchievementCompletion.Fail, achievements.GetAchievementCompletion(2));
            // Closing achievement 1 pays one crown: 0 becomes 1.
            achievements.CloseAchievement(1);
            Assert.Equal(1, player.Crowns);

            // Resetting clears achievement 0 to None, but the closed achievement 1 is kept.
            achievements.ResetAchievements();
            Assert.Equal(AchievementCompletion.None, achievements.GetAchievementCompletion(0));
            achievements.ProgressTracker = tracker = new AchievementsProgressTracker();
            // Second run: three hits and 20 gold.
            tracker.AddHit(1);
            tracker.AddHit(1);
            tracker.AddHit(1);
            tracker.AddGold(20);
            achievements.CheckValueThenValidate(AchievementType.DontBeHitXTimes, tracker.HitCount);
            achievements.CheckValueThenValidate(AchievementType.GoldGainSeveralRun, tracker.GoldGainedTotal);
            // Three hits exceed the limit of 2, but achievement 1 stays Done because it was closed
            // before.
            Assert.Equal(AchievementCompletion.Done, achievements.GetAchievementCompletion(1));
            // 30 gold from the first run plus 20 now reach 50, so the several-run achievement is
            // JustDone despite its earlier Fail.
            Assert.Equal(AchievementCompletion.JustDone, achievements.GetAchievementCompletion(2));
            // The value kept is the 50 total across both runs.
            Assert.Equal(50, achievements.GetAchievementValue(2));

            // With the adventure marked as the daily challenge, closing an achievement must pay
            // nothing; crowns stay 1.
            adventure.DailyChallenge = true;
            achievements.CloseAchievement(2);
            Assert.Equal(1, player.Crowns);
        }
    }
}
