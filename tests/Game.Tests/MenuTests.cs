/*
 * Drives the game's main menu end to end and checks screens, tutorials, purchases, save migration
 * and daily features against translated texts and the save written to disk. Helpers write a
 * protobuf GlobalSave into slot0 of a save folder, build a player save with a given gem count,
 * send one script line per click, and wait on the live tutorial message. Some tests start the game
 * in-process with GameHost.StartGame and inspect live objects. Others run a list of "wait" and
 * "call" lines in a new folder with GameHost.Run, then read its text output and the saves through
 * GlobalOf and RunOf. Many checks depend on the order of the clicks and on waits long enough for
 * screens to open or close.
 */
using System;
using System.IO;
using System.Linq;
using com.pelnerix.dts;
using Google.Protobuf;
using HowToPlay;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Slot directory under the given root. WriteSave, and so every GameHost.Run test here,
        /// places globalSave.dat in slot0.
        /// </summary>
        static string SlotFolder(string folder)
        {
            return Path.Combine(folder, "save", "slot0");
        }

        /// <summary>
        /// Creates the slot directory if needed and overwrites globalSave.dat with the protobuf
        /// bytes of the save. It returns the root folder unchanged, so the result can go straight
        /// to GameHost.Run and GlobalOf.
        /// </summary>
        static string WriteSave(string folder, GlobalSave save)
        {
            Directory.CreateDirectory(SlotFolder(folder));
            File.WriteAllBytes(Path.Combine(SlotFolder(folder), "globalSave.dat"), save.ToByteArray());
            return folder;
        }

        /// <summary>
        /// TutorialStep is int.MaxValue, the value the tutorial test expects to be saved once the
        /// tutorial ends. GameVersion is 104, the version the migration tests expect after
        /// migrating an older save.
        /// </summary>
        static GlobalSave Player(int gems)
        {
            return new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue, Gems = gems };
        }

        /// <summary>
        /// Runs one script line, such as "call Type.Method arg" or "call Input.PressKey Escape".
        /// This is the same line format that GameHost.Run takes.
        /// </summary>
        static void Click(string line)
        {
            Example.Clicks.Run(line);
        }

        /// <summary>
        /// Compares against the loaded translation rather than fixed text, so the asserts hold for
        /// whichever language is active.
        /// </summary>
        static string Translated(string key)
        {
            return TranslationBase.Instance.GetTranslationFor(key);
        }

        /// <summary>
        /// Returns the first active object of type T, or null. Unity's overloaded == also treats a
        /// destroyed object as null, and the tests rely on that when they check that a captured
        /// screen has closed.
        /// </summary>
        static T Live<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        /// <summary>Taps the tutorial message away and returns the next one, once typed (null when none follows).</summary>
        static string NextMessage()
        {
            // The current message is captured so the wait below can detect its destruction. The
            // test fails if it is not gone within one second.
            CanvasTutoMessage shown = Live<CanvasTutoMessage>();
            Click("call CanvasTutoMessage.OnClick");
            Click("call CanvasTutoMessage.OnClick");
            Assert.True(Engine.WaitFor(() => shown == null, 1f));
            // Returns null when no new message exists right after the old one is destroyed.
            // Otherwise it waits for the new message's text through TutorialText.
            return Live<CanvasTutoMessage>() == null ? null : TutorialText();
        }

        /// <summary>
        /// Waits up to three seconds for the live message to finish displaying its text, then trims
        /// it so it can be compared with a translation. A message must already be live, or the
        /// lambda dereferences null.
        /// </summary>
        static string TutorialText()
        {
            Assert.True(Engine.WaitFor(() => Live<CanvasTutoMessage>().TextDisplayed(), 3f));
            return Live<CanvasTutoMessage>().Text.text.Trim();
        }

        /// <summary>
        /// Makes one NextPhase click after a one-second pause, then allows up to ten seconds for
        /// the start screen object to switch off. The new-game test below needs three clicks
        /// instead.
        /// </summary>
        static void WaitEndOfIntro()
        {
            Engine.Wait(1f);
            Click("call GameStartScreen.NextPhase");
            Assert.True(Engine.WaitFor(() => !GameStartScreen.Instance.gameObject.activeSelf, 10f));
        }

        /// <summary>
        /// Gives the next midnight of the UTC+7 clock, keeping the Utc kind and without converting
        /// back. Example: at 20:00 UTC on day D the shifted clock reads 03:00 on D+1, so the result
        /// is 00:00 on D+2.
        /// </summary>
        static DateTime NextUtc7Midnight()
        {
            return DateTime.UtcNow.AddHours(7).Date.AddDays(1);
        }

        [Fact]
        public void IntroTitleThenTheFirstTutorialRunStarts()
        {
            // A null save starts the game as a brand-new player.
            GameHost.StartGame(null);
            Assert.False(PlayerGameplay.Instance.ShowIntro);
            // Exactly one intro phase object is active at first.
            Assert.Equal(1, Live<GameStartScreen>().Phases.Count(p => p.gameObject.activeSelf));

            Engine.Wait(1f);
            Click("call GameStartScreen.NextPhase");
            // After two NextPhase clicks the start screen is still active; the third click leads
            // on to the tutorial start button.
            Click("call GameStartScreen.NextPhase");
            Assert.True(GameStartScreen.Instance.gameObject.activeSelf);
            Click("call GameStartScreen.NextPhase");
            Assert.True(Engine.WaitFor(() => GameStartScreen.Instance.TutoClick.interactable, 5f));
            // The start button stays on screen once the start screen object is switched off.
            Assert.True(Engine.WaitFor(() => !GameStartScreen.Instance.gameObject.activeSelf, 1f));
            // The start handler is called directly rather than through a click line, because the
            // start screen object is already inactive at this point.
            GameStartScreen.Instance.OnClickStartTuto();
            Assert.True(Engine.WaitFor(() => Engine.ActiveScene == "MainGameplay", 5f));

            Assert.Equal(AdventureManager.Instance.Adventures[0], AdventureManager.Instance.CurrentAdventure);
            // A run that is starting is expected to hold a world index one below the adventure's
            // first world.
            Assert.Equal(AdventureManager.Instance.Adventures[0].Worlds[0] - 1, SaveManager.Instance.CurrentRunSave.WorldIndex);
            Assert.Equal(AdventureManager.Instance.Adventures[0].Composition.Classes.Length, PlayerGameplay.Instance.GroupInstances.Count);
            Assert.NotEmpty(PlayerGameplay.Instance.Heroes);
            // The adventure choice is also persisted: the saved CurrentAdventure equals the first
            // adventure's level index.
            Assert.Equal(AdventureManager.Instance.Adventures[0].LevelIndex, GameHost.GlobalOf(Application.persistentDataPath).CurrentAdventure);
        }

        [Fact]
        public void MenuShowsGemsAndLocksAndEachButtonOpensItsScreen()
        {
            // With 500 gems, neither Classic (1000) nor Hardcore (2000) can be afforded, and both
            // lock panels are shown.
            GameHost.StartGame(Player(500));
            MainMenuScene menu = MainMenuScene.Instance;
            Assert.Equal("500", menu.TextGem.text);
            Assert.True(menu.ClassicModeLockPanel.activeSelf && menu.HardcoreModeLockPanel.activeSelf);
            Assert.Equal("1000", menu.TextClassicModePrice.text);
            Assert.Equal("2000", menu.TextHardcoreModePrice.text);
            // The save holds no daily date, so the daily reward reads as available.
            Assert.Equal(Translated("DAILY_AVAILABLE"), menu.TextTimerDaily.text);

            Click("call MainMenuScene.ClickCheat");
            // ClickCheat adds 1000 gems, taking 500 to 1500, and sets one crown.
            Assert.Equal("1500", menu.TextGem.text);
            Assert.Equal(1, PlayerGameplay.Instance.Crowns);

            Click("call MainMenuScene.OnClickShowShop");
            Assert.NotNull(Live<ShopCanvas>());
            // The shop hides the main canvas. Escape both destroys the shop and shows the main
            // canvas again.
            Assert.False(menu.MainCanvas.activeSelf);
            Click("call Input.PressKey Escape");
            Assert.Null(Live<ShopCanvas>());
            Assert.True(menu.MainCanvas.activeSelf);

            Click("call MainMenuScene.OnClickShowLeader");
            Assert.NotNull(Live<ClassInventoryCanvas>());
            Click("call Input.PressKey Escape");
            Assert.Null(Live<ClassInventoryCanvas>());

            Click("call MainMenuScene.OnClickCollection");
            Assert.True(menu.ParentButtonsCollection.gameObject.activeSelf);
            Click("call Input.PressKey Escape");
            Assert.True(menu.ParentButtonsMain.gameObject.activeSelf && !menu.ParentButtonsCollection.gameObject.activeSelf);

            Click("call MainMenuScene.OnClickClassicMenu");
            // Opening the Classic submenu leaves its badge hidden.
            Assert.True(menu.ParentButtonsClassic.gameObject.activeSelf && !menu.ParentButtonsClassic.GetComponentInChildren<PastilleBtnIndicator>().Visual.activeSelf);
            Click("call Input.PressKey Escape");
            Assert.False(menu.ParentButtonsClassic.gameObject.activeSelf);

            // With every submenu closed, Escape asks whether to quit. A second Escape closes that
            // confirmation.
            Click("call Input.PressKey Escape");
            CanvasConfirmation quit = Live<CanvasConfirmation>();
            Assert.Equal(Translated("QUIT_GAME_ASK"), quit.Description.text);
            Click("call Input.PressKey Escape");
            Assert.True(quit == null);

            Click("call MainMenuScene.ClickAdventure");
            Assert.True(Engine.WaitFor(() => Engine.ActiveScene == "ChooseAdventure", 1f));
        }

        [Fact]
        public void MenuTutorialWalksTheShopAndTheCollectionThenLeavesOnlyAdventure()
        {
            var save = Player(300);
            // Tutorial step 1 starts the menu tutorial, which goes through the shop and then the
            // collection.
            save.TutorialStep = 1;
            GameHost.StartGame(save);
            MainMenuScene menu = MainMenuScene.Instance;
            // Only the shop is usable during this step, and the daily button is hidden.
            Assert.False(menu.ButtonAdventures.interactable || menu.ButtonHeroes.interactable || menu.ButtonClassic.interactable);
            Assert.True(menu.ButtonShop.interactable);
            Assert.False(menu.ButtonDaily.gameObject.activeSelf);
            WaitEndOfIntro();
            // Leaves time for the first tutorial message to appear after the intro ends.
            Engine.Wait(0.6f);

            Assert.Equal(Translated("ADV_1_TUTO_SHOP"), TutorialText());
            NextMessage();
            Click("call MainMenuScene.OnClickShowShop");
            Engine.Wait(0.1f);
            ShopCanvas shop = Live<ShopCanvas>();
            // Back and Summon stay disabled until the next message has been shown.
            Assert.False(shop.ButtonBack.interactable || shop.ButtonSummon.interactable);
            Assert.Equal(Translated("ADV_1_TUTO_BUY_LEADER_2"), NextMessage());
            Assert.True(shop.ButtonSummon.interactable);
            Click("call ShopCanvas.ShowSummon");
            Engine.Wait(0.2f);
            Assert.Equal(Translated("ADV_1_TUTO_LEADER_RARITY"), TutorialText());
            Assert.Equal(Translated("ADV_1_TUTO_LEADER_RARITY2"), NextMessage());
            Click("call ShopCanvas.OpenSummonHelp");
            Engine.Wait(0.3f);
            // Opening the summon help removes the tutorial message until the help is closed.
            Assert.Null(Live<CanvasTutoMessage>());
            Click("call ShopCanvas.OnBackSummonHelp");
            Engine.Wait(0.2f);
            Assert.Equal(Translated("ADV_1_TUTO_BUY_LEADER_3"), TutorialText());
            NextMessage();
            Engine.Wait(0.3f);
            Assert.True(shop.ButtonBuyLeader.interactable);
            // Buys leader box 0 with the 300 gems in the save; the shop test spends 300 on the
            // same box.
            Click("call ShopCanvas.BuyLootBoxLeader 0");
            Assert.True(Engine.WaitFor(() => Live<LeaderLootCanvas>() != null, 5f));
            Engine.Wait(0.2f);
            Click("call LeaderLootCanvas.Close");
            Engine.Wait(0.4f);

            // Closing the loot screen also destroyed the shop. The tutorial then moves to the
            // leader collection and locks the shop.
            Assert.True(shop == null);
            Assert.True(menu.ButtonHeroes.interactable && !menu.ButtonShop.interactable);
            Assert.Equal(Translated("ADV_1_TUTO_LEADER_COLLECTION_1"), TutorialText());
            NextMessage();
            Click("call MainMenuScene.OnClickShowLeader");
            Engine.Wait(0.2f);
            // Opening the leader screen is followed by no further message, which ends this part of
            // the tutorial.
            Assert.Null(NextMessage());

            Assert.True(menu.ButtonAdventures.interactable);
            Assert.False(menu.ButtonHeroes.interactable || menu.ButtonShop.interactable || menu.ButtonClassic.interactable);
            // The step is now 3, both in memory and in the save on disk.
            Assert.Equal(3, PlayerGameplay.Instance.TutorialStep);
            Assert.Equal(3, GameHost.GlobalOf(Application.persistentDataPath).TutorialStep);
        }

        [Fact]
        public void NewPlayerMenuLeavesOnlyAdventureAndStepFiveEndsTheTutorial()
        {
            GameHost.StartGame(null);
            MainMenuScene menu = MainMenuScene.Instance;
            Assert.True(menu.ButtonAdventures.interactable);
            Assert.False(menu.ButtonClassic.interactable || menu.ButtonShop.interactable || menu.ButtonHeroes.interactable || menu.ButtonTeams.interactable);
            Assert.False(menu.ButtonHowToPlay.gameObject.activeSelf || menu.ButtonDaily.gameObject.activeSelf);
            // The tutorial hand is looked up by its instantiated name under the Adventure button's
            // parent.
            Assert.NotNull(menu.ButtonAdventures.transform.parent.Find("TutoHandUI(Clone)"));

            var save = Player(0);
            save.TutorialStep = 5;
            // Restarting with step 5 runs the final tutorial, which explains the modes and the
            // goal.
            GameHost.StartGame(save);
            WaitEndOfIntro();
            Engine.Wait(0.1f);
            Assert.Equal(Translated("TUTO_END_00"), TutorialText());
            Assert.Equal(Translated("TUTO_MODE_ADVENTURE"), NextMessage());
            Assert.NotNull(Live<Highlight>());
            Assert.Equal(Translated("TUTO_MODE_CLASSIC"), NextMessage());
            Assert.Equal(Translated("TUTO_GOAL_00"), NextMessage());
            // The big scroll is visible while the goal message is shown. It is hidden again once
            // the last message closes.
            Assert.True(MainMenuScene.Instance.BigScroll.gameObject.activeSelf);
            NextMessage();
            Assert.Null(NextMessage());

            Assert.False(MainMenuScene.Instance.BigScroll.gameObject.activeSelf);
            // Finishing the tutorial stores int.MaxValue, the same value Player uses for a
            // finished tutorial.
            Assert.Equal(int.MaxValue, GameHost.GlobalOf(Application.persistentDataPath).TutorialStep);
        }

        [Fact]
        public void ClassicAndHardcoreAreBoughtWithGemsAndHardcoreStartsAHarderRun()
        {
            // 2500 gems are enough for Hardcore (2000) but not for Hardcore and Classic together
            // (3000).
            string folder = WriteSave(GameHost.NewSaveFolder(), Player(2500));

            string output = GameHost.Run(folder,
                "wait 2",
                "call MainMenuScene.OnClickClassicMenu",
                "call MainMenuScene.OnClickClassicHardCore",
                "call MainMenuScene.OnClickClassicNormal",
                "wait 0.6",
                "call MainMenuScene.OnClickClassicHardCore",
                "wait 0.5",
                "call TeamBuildingScene.OnClickNext",
                "wait 1",
                "call TeamBuildingLeaderScene.OnClickNext",
                "wait 2");

            Assert.DoesNotContain("Exception", output);
            Assert.DoesNotContain("Analytics UnlockClassic", output);
            Assert.Contains("== scene TeamBuilding", output);
            GlobalSave save = GameHost.GlobalOf(folder);
            // The script clicks Hardcore twice and Normal once, yet only 2000 gems are spent: 2500
            // - 2000 = 500. Classic stays locked and no UnlockClassic event is logged.
            Assert.Equal(500, save.Gems);
            Assert.True(save.HardcoreModeUnlocked);
            Assert.False(save.ClassicModeUnlocked);
            // A hardcore run is the harder mode, also when it is resumed at start-up.
            RunSave run = GameHost.RunOf(folder);
            Assert.Contains((int)RunEffectType.HarderFight, run.RunEffectIndexes);
            GameHost.StartRun(run);
            Assert.True(MainGameplay.Instance.EnemyHarder);
        }

        [Fact]
        public void DailyChallengeResetsItsAchievementsOnANewDayAndStartsWithThePlayersTeam()
        {
            var save = Player(0);
            save.ClassicModeUnlocked = true;
            // The stored next-daily date is in the past, which makes this daily a new one.
            save.NextDailyChallengeDate = "2020-01-01T00:00:00.0000000";
            // Level index 11 holds the daily challenge's adventure state and its achievements.
            var daily = new GlobalSave.Types.AdventureState { LevelIndex = 11 };
            daily.Achievements.Add(new GlobalSave.Types.AchievementState { CompletionState = 2, AchievementCount = 3 });
            daily.Achievements.Add(new GlobalSave.Types.AchievementState { CompletionState = 1, TempAchievementCount = 2 });
            save.Adventures.Add(daily);
            string folder = WriteSave(GameHost.NewSaveFolder(), save);

            string output = GameHost.Run(folder,
                "wait 2",
                "call MainMenuScene.OnClickClassicMenu",
                "call MainMenuScene.OnClickClassicDaily",
                "call CanvasRunEffectAventure.OnClickNext",
                "wait 0.5");

            Assert.DoesNotContain("Exception", output);
            Assert.Contains("== scene TeamBuilding", output);
            GlobalSave after = GameHost.GlobalOf(folder);
            Assert.Equal(11, after.CurrentAdventure);
            // Starting the daily moves the next date to the coming UTC+7 midnight.
            Assert.Equal(NextUtc7Midnight(), DateTime.Parse(after.NextDailyChallengeDate));
            // Every achievement of the daily adventure is cleared, including the temporary counts.
            Assert.All(after.Adventures.Single(a => a.LevelIndex == 11).Achievements,
                a => Assert.True(a.CompletionState == 0 && a.AchievementCount == 0 && a.TempAchievementCount == 0));
        }

        [Fact]
        public void DailyChallengeOnTheSameDayKeepsItsAchievements()
        {
            var save = Player(0);
            save.ClassicModeUnlocked = true;
            // The date is stored in round-trip "o" format, equal to the upcoming midnight, so the
            // daily is still the same one.
            save.NextDailyChallengeDate = NextUtc7Midnight().ToString("o");
            var daily = new GlobalSave.Types.AdventureState { LevelIndex = 11 };
            daily.Achievements.Add(new GlobalSave.Types.AchievementState { CompletionState = 2, AchievementCount = 3 });
            save.Adventures.Add(daily);
            GameHost.StartGame(save);
            Click("call MainMenuScene.OnClickClassicMenu");
            // The badge is captured before the daily starts, because the daily click changes the
            // menu.
            PastilleBtnIndicator badge = MainMenuScene.Instance.ParentButtonsClassic.GetComponentInChildren<PastilleBtnIndicator>();
            Click("call MainMenuScene.OnClickClassicDaily");

            Assert.False(badge.Visual.activeSelf);
            // On the same day the daily adventure's seed reads -1.
            Assert.Equal(-1, AdventureManager.Instance.DailyChallengeAdventure.Seed);
            GlobalSave after = GameHost.GlobalOf(Application.persistentDataPath);
            Assert.Equal(2, after.Adventures.Single(a => a.LevelIndex == 11).Achievements[0].CompletionState);
            Assert.Equal(3, after.Adventures.Single(a => a.LevelIndex == 11).Achievements[0].AchievementCount);
        }

        [Fact]
        public void OlderSaveIsMigratedAtTheMenu()
        {
            LeaderData[] leaders = Resources.Load<GameObject>("Managers/LeaderInformations").GetComponent<LeaderInformations>().LeadersInfos.ToArray();
            LeaderData bronze = leaders.First(l => l.Name == "Granpapa");
            // Version 10 with one leader triggers the reroll confirmation at the menu. The stored
            // 7 crowns and the achievement states below are inputs to the migration.
            var save = new GlobalSave { GameVersion = 10, TutorialStep = int.MaxValue, ClassicModeUnlocked = true, Crowns = 7 };
            save.LeadersUnlocked.Add(new GlobalSave.Types.LeaderGenerated { Type = bronze.LeaderType, Name = bronze.Name, HeroClass = (int)bronze.Class, Level = 2, Xp = 150 });
            var adventure = new GlobalSave.Types.AdventureState { LevelIndex = 1 };
            adventure.Achievements.Add(new GlobalSave.Types.AchievementState { CompletionState = 2 });
            adventure.Achievements.Add(new GlobalSave.Types.AchievementState { CompletionState = 3 });
            adventure.Achievements.Add(new GlobalSave.Types.AchievementState { CompletionState = 1 });
            save.Adventures.Add(adventure);
            string folder = WriteSave(GameHost.NewSaveFolder(), save);

            // The script waits for the confirmation and accepts it through its OK button.
            string output = GameHost.Run(folder, "wait 2", "call CanvasConfirmation.OkButton.onClick.Invoke", "wait 0.5");

            Assert.DoesNotContain("Exception", output);
            GlobalSave after = GameHost.GlobalOf(folder);
            Assert.Equal(104, after.GameVersion);
            Assert.True(after.HardcoreModeUnlocked);
            // After migration the crowns read 2, not the stored 7.
            Assert.Equal(2, after.Crowns);
            GlobalSave.Types.LeaderGenerated rerolled = Assert.Single(after.LeadersUnlocked);
            LeaderData data = leaders.Single(l => l.LeaderType == rerolled.Type);
            Assert.Equal(bronze.Class, data.Class);
            // The single leader is replaced by one of the same class at Rarity1, and its level is
            // kept.
            Assert.Equal(LeaderRarity.Rarity1, data.Rarity);
            Assert.Equal(2, rerolled.Level);
            // At level 2, life equals base life plus one LifePerLevel step.
            Assert.Equal(data.LifeMax + data.LifePerLevel, rerolled.LifeMax);
        }

        [Fact]
        public void OlderSavesWithoutTheRerollPromptMergeDuplicateLeadersAndAreSaved()
        {
            // A version-10 save without leaders shows no reroll prompt but is still saved at
            // version 104.
            GameHost.StartGame(new GlobalSave { GameVersion = 10, TutorialStep = int.MaxValue });
            Engine.Wait(0.2f);
            Assert.Null(Live<CanvasConfirmation>());
            Assert.Equal(104, GameHost.GlobalOf(Application.persistentDataPath).GameVersion);

            LeaderData[] leaders = Resources.Load<GameObject>("Managers/LeaderInformations").GetComponent<LeaderInformations>().LeadersInfos.ToArray();
            LeaderData bronze = leaders.First(l => l.Rarity == LeaderRarity.Rarity1);
            LeaderData other = leaders.First(l => l.Class != bronze.Class);
            // Version 25 with two copies of the same bronze leader and one other leader; no prompt
            // is expected.
            var save = new GlobalSave { GameVersion = 25, TutorialStep = int.MaxValue };
            save.LeadersUnlocked.Add(new GlobalSave.Types.LeaderGenerated { Type = bronze.LeaderType, HeroClass = (int)bronze.Class, Level = 1, Xp = 60 });
            save.LeadersUnlocked.Add(new GlobalSave.Types.LeaderGenerated { Type = bronze.LeaderType, HeroClass = (int)bronze.Class, Level = 2, Xp = 150 });
            save.LeadersUnlocked.Add(new GlobalSave.Types.LeaderGenerated { Type = other.LeaderType, HeroClass = (int)other.Class, Level = 1 });
            GameHost.StartGame(save);
            Engine.Wait(0.2f);

            Assert.Null(Live<CanvasConfirmation>());
            GlobalSave after = GameHost.GlobalOf(Application.persistentDataPath);
            Assert.Equal(104, after.GameVersion);
            Assert.False(after.HardcoreModeUnlocked);
            Assert.Equal(2, after.LeadersUnlocked.Count);
            // 60 XP of the copy plus 50 for a removed bronze leader, shared by the leaders but one,
            // which is enough for a second level.
            int share = (60 + 50) / (2 - 1);
            var merged = after.LeadersUnlocked.Single(l => l.Type == bronze.LeaderType);
            Assert.Equal(2, merged.Level);
            // The merged copy keeps its 150 XP and gains the 110 share, giving 260, and stays at
            // level 2.
            Assert.Equal(150 + share, merged.Xp);
            var kept = after.LeadersUnlocked.Single(l => l.Type == other.LeaderType);
            // The other leader goes from level 1 with no XP to level 2 with the 110 share.
            Assert.Equal(2, kept.Level);
            Assert.Equal(share, kept.Xp);
        }

        [Fact]
        public void HowToPlayButtonOpensCategoriesWhosePagesWrapAround()
        {
            GameHost.StartGame(Player(0));
            Click("call MainMenuScene.ButtonHowToPlay.onClick.Invoke");
            HowToPlayMenuCanvas menu = Live<HowToPlayMenuCanvas>();
            Assert.Equal(Translated("HTP_CANVAS_TITLE"), menu.CanvasTitle.text);
            Assert.Equal(Translated("HTP_CATEGORY_TITLE_1"), menu.TextCategories[1].text);

            Click("call HowToPlayMenuCanvas.OnClickCategory 1");
            HowToPlayPopupCanvas popup = Live<HowToPlayPopupCanvas>();
            Assert.Equal(Translated("HTP_CATEGORY_1_NAME_0"), popup.Title.text);
            // Category 1 has two pages.
            Assert.Equal("1 / 2", popup.PageCount.text);
            // Going back from page 1 wraps around to the last page, and going forward from there
            // returns to page 1.
            Click("call HowToPlayPopupCanvas.OnClickPreviousPage");
            Assert.Equal("2 / 2", popup.PageCount.text);
            Assert.Equal(Translated("HTP_CATEGORY_1_DESC_1"), popup.Description.text);
            Click("call HowToPlayPopupCanvas.OnClickNextPage");
            Assert.Equal("1 / 2", popup.PageCount.text);
            // After paging, the display holds exactly one child.
            Assert.Equal(1, popup.Display.childCount);

            Click("call HowToPlayPopupCanvas.Close");
            Click("call HowToPlayMenuCanvas.OnClickBack");
            // Closing the popup and then the menu destroys both, so their captured references
            // compare equal to null.
            Assert.True(popup == null && menu == null);
        }

        [Fact]
        public void DailyRewardIsGivenOnceADayAndCountsDownToTheNext()
        {
            GameHost.StartGame(Player(100));
            Click("call MainMenuScene.OnClickDaily");
            // The daily confirmation offers 50 gems.
            Assert.Equal("+50", Live<CanvasConfirmation>().AdditionalText.text);
            Click("call CanvasConfirmation.YesButton.onClick.Invoke");

            Assert.Equal(150, PlayerGameplay.Instance.Gems);
            Assert.Equal("150", MainMenuScene.Instance.TextGem.text);
            // The timer text parses as a TimeSpan. It must lie between zero and one day, the
            // longest wait until the next UTC+7 midnight.
            TimeSpan left = TimeSpan.Parse(MainMenuScene.Instance.TextTimerDaily.text);
            Assert.InRange(left, TimeSpan.Zero, TimeSpan.FromDays(1));
            GlobalSave.Types.DailyDate next = GameHost.GlobalOf(Application.persistentDataPath).Daily;
            // The saved reward date is stored field by field and matches the next UTC+7 midnight.
            Assert.Equal(NextUtc7Midnight(), new DateTime(next.Year, next.Month, next.Day, next.Hour, next.Minute, next.Second));

            // A second claim on the same day opens no confirmation, either from the menu or from
            // the shop, and the gems stay at 150.
            Click("call MainMenuScene.OnClickDaily");
            Assert.Null(Live<CanvasConfirmation>());
            Click("call MainMenuScene.OnClickShowShop");
            DailyRewardDisplay display = Live<DailyRewardDisplay>();
            Assert.False(display.DailyButton.interactable);
            Assert.Equal(MainMenuScene.Instance.TextTimerDaily.text, display.TextTimer.text);
            Click("call ShopCanvas.ClickDailyReward");
            Assert.Null(Live<CanvasConfirmation>());
            Assert.Equal(150, PlayerGameplay.Instance.Gems);
        }

        [Fact]
        public void OptionsOpenTheCreditsThatScrollTillTwoTapsCloseThemAndGoBackToTheGame()
        {
            GameHost.StartGame(Player(0));
            Click("call MainMenuScene.ClickOptions");
            Assert.True(MainMenuScene.Instance.OptionMenu.gameObject.activeSelf);

            Click("call CanvasOptions.OnClickCredits");
            // A second Credits click does not open a second credits instance.
            Click("call CanvasOptions.OnClickCredits");
            Assert.Single(Object.FindObjectsOfType(typeof(CreditsManager)));
            Engine.Wait(1.2f);
            CreditsManager credits = Live<CreditsManager>();
            CreditLine[] lines = Object.FindObjectsOfType(typeof(CreditLine)).Cast<CreditLine>().ToArray();
            Assert.Equal(Translated("CREDITS_CATEGORY_TEAM"), lines[0].TextComponent.text);
            Assert.True(lines.Length >= 2);
            float y = lines[0].transform.position.y;
            Engine.Wait(0.2f);
            // Credit lines rise over time: the first line's y after 0.2 s is greater than before.
            Assert.True(lines[0].transform.position.y > y);

            // The first tap does not close the credits; instead the skip arrow becomes fully
            // opaque.
            Click("call Input.Tap");
            Engine.Wait(0.3f);
            Assert.True(credits != null);
            Assert.Equal(1f, credits.SkipArrow.alpha);
            Click("call Input.Tap");
            // The second tap closes the credits within one frame.
            Engine.Frame();
            Assert.Null(Live<CreditsManager>());

            Click("call MainMenuScene.OnGenericBack");
            Assert.False(MainMenuScene.Instance.OptionMenu.gameObject.activeSelf);
            // Closing the options leaves the back stack empty, so Escape again asks whether to
            // quit.
            Assert.True(BackbtnManager.Instance.IsBackEmpty);
            Click("call Input.PressKey Escape");
            Assert.Equal(Translated("QUIT_GAME_ASK"), Live<CanvasConfirmation>().Description.text);
        }
    }
}
