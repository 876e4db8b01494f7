/*
 * Tests the game's events through two paths. Most tests write a global save and a run save into a
 * fresh folder, start the host as a separate process with a script of clicks and waits, and then
 * check its printed log and the saves it left. The others boot the same scenes in this process
 * through StartInProcess and inspect live objects between engine waits. Both paths read and write
 * the save/slot0 layout that GameHost reads back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;
using Xunit;
using static com.pelnerix.dts.GlobalSave.Types;
using static com.pelnerix.dts.RunSave.Types;

namespace Game.Tests
{
    /// <summary>
    /// The run's events other than fights, the fountain and its blessings, the rating prompt and the
    /// end of a run. A run is resumed from a run save whose seed makes a known map of the first
    /// world; the player then clicks the marker of the next location, as on the map.
    /// </summary>
    public class EventTests
    {
        // Maps of world 1: seed 42 leads from node 2 to a coin rain (node 5) and from node 3 to a
        // bomb rain (node 6); seed 2 from node 1 to the wounded traveller (node 4) and from node 8
        // to a fountain; seed 30 from node 1 to the crossroads (second marker); seed 1 from node 1
        // to the volunteers' camp; seeds 15 and 21 from node 1 to a plain fight (a spider, a goblin);
        // seed 87 from node 2 to an easy bomb rain (second marker).
        static readonly LeaderGenerated Gauvin = new LeaderGenerated
        {
            Type = 1, HeroClass = (int)HeroClass.Warrior, Name = "Sir Gauvin", Level = 1, Xp = 75, LifeMax = 100, Life = 100, Attack = 10,
        };

        /// <summary>A player past the tutorials, resuming a run of warriors, archers and healers (two each, full life).</summary>
        static string Resume(int seed, int node, Action<RunSave> run = null, Action<GlobalSave> global = null)
        {
            // Every call gets a new folder, so each scenario starts from its own saves and no test
            // sees another's files.
            string folder = GameHost.NewSaveFolder();
            WriteSaves(folder, seed, node, run, global);
            return folder;
        }

        static void WriteSaves(string folder, int seed, int node, Action<RunSave> run, Action<GlobalSave> global)
        {
            // A TutorialStep of int.MaxValue puts the player past every tutorial, and the 100 gems
            // are the base that the gem assertions add to.
            var globalSave = new GlobalSave { TutorialStep = int.MaxValue, GameVersion = 104, Gems = 100 };
            // The hooks run after the defaults are set, so a test can change or clear any of them,
            // as the refused coin rain does when it replaces every hero.
            global?.Invoke(globalSave);
            var runSave = new RunSave { RunSeed = seed, NodeIndex = node, Gold = 50 };
            runSave.NodesVisited.Add(0);
            // One level-1 group per class with two heroes each makes six heroes, which is why a
            // recruit brings the count to 7.
            foreach (HeroClass heroClass in new[] { HeroClass.Warrior, HeroClass.Archer, HeroClass.Healer })
            {
                runSave.Groups.Add(new Group { HeroClass = (int)heroClass, Level = 1 });
                runSave.Heroes.Add(new Hero { ClassType = (int)heroClass });
                runSave.Heroes.Add(new Hero { ClassType = (int)heroClass });
            }
            run?.Invoke(runSave);
            // GameHost.RunOf and GlobalOf read these exact paths and file names, so the two must
            // stay in step.
            string slot = Path.Combine(folder, "save", "slot0");
            Directory.CreateDirectory(slot);
            File.WriteAllBytes(Path.Combine(slot, "globalSave.dat"), globalSave.ToByteArray());
            File.WriteAllBytes(Path.Combine(slot, "runSave.dat"), runSave.ToByteArray());
        }

        static string Play(string folder, params string[] clicks)
        {
            // The leading wait 3 gives the host time to boot and show the map before the first
            // click of every script.
            string output = GameHost.Run(folder, new[] { "wait 3" }.Concat(clicks).ToArray());
            // Any printed exception, or any text containing "! ", fails the test, and the whole
            // log becomes the failure message.
            Assert.False(output.Contains("Exception") || output.Contains("! "), output);
            return output;
        }

        static float Life(RunSave save, HeroClass heroClass)
        {
            // Adds up the life of every hero of the class, so the refused coin rain's lone warrior
            // at 20 life reads back as 35.
            return save.Heroes.Where(h => h.ClassType == (int)heroClass).Sum(h => h.Life);
        }

        /// <summary>The archers (board case 0,2) swiped down a case and back up, again and again.</summary>
        static IEnumerable<string> ArchersBackAndForth(int times)
        {
            // Each pass drags down one case, releases, waits 0.6 s and drags back, so ten passes
            // keep the archers moving through about 12 seconds of waits.
            for (int i = 0; i < times; i++)
            {
                yield return "call Input.PressPointer 271 922";
                yield return "call Input.PressPointer 271 653";
                yield return "call Input.ReleasePointer";
                yield return "wait 0.6";
                yield return "call Input.PressPointer 271 653";
                yield return "call Input.PressPointer 271 922";
                yield return "call Input.ReleasePointer";
                yield return "wait 0.6";
            }
        }

        /// <summary>The host's boot and scenes in this process, resuming the run of the save, up to the map.</summary>
        static void StartInProcess(int seed, int node, Action<RunSave> run = null)
        {
            // Boot returns once a map marker exists; the saves go into the boot's own fresh
            // folder, with no global-save hook.
            GameHost.Boot(() => UnityEngine.Object.FindObjectOfType<LocationNodeTarget>() != null,
                folder => WriteSaves(folder, seed, node, run, null));
        }

        [Fact]
        public void CoinRainDropsCoinsThatTheGroupsPickUpOrHealsThemInstead()
        {
            string accepted = Resume(42, 2);
            // Choice 0 accepts the rain, the archers then sweep the board, and the last wait lets
            // the event end and save.
            string output = Play(accepted, new[] { "call LocationNodeTarget.OnClick", "wait 2", "call CanvasEvent.ClickChoice 0" }
                .Concat(ArchersBackAndForth(10)).Concat(new[] { "wait 8" }).ToArray());
            Assert.Contains("ChooseEvent , 0, Gather the coins", output);
            RunSave save = GameHost.RunOf(accepted);
            Assert.Equal(5, save.NodeIndex);
            Assert.True(save.Gold > 50, "no coin picked up: " + save.Gold);

            // Only two wounded heroes remain, so the healing from refusing can be measured against
            // their known life.
            string refused = Resume(42, 2, r =>
            {
                r.Heroes.Clear();
                r.Heroes.Add(new Hero { ClassType = (int)HeroClass.Warrior, Life = 20 });
                r.Heroes.Add(new Hero { ClassType = (int)HeroClass.Archer, Life = 10 });
            });
            Play(refused, "call LocationNodeTarget.OnClick", "wait 2", "call CanvasEvent.ClickChoice 1", "wait 1");
            save = GameHost.RunOf(refused);
            Assert.Equal(5, save.NodeIndex);
            // Refusing keeps the gold at 50 and adds 15 life per hero: the warrior goes from 20 to
            // 35 and the archer from 10 to 25.
            Assert.Equal(50, save.Gold);
            Assert.Equal(35, Life(save, HeroClass.Warrior));
            Assert.Equal(25, Life(save, HeroClass.Archer));
        }

        [Fact]
        public void BombsAndCannonShotsHurtTheGroupsAndLeaveCoinsUnlessRefused()
        {
            StartInProcess(42, 3);
            Example.Clicks.Run("call LocationNodeTarget.OnClick");
            Engine.Wait(1f);
            // This event's third choice button is hidden, so only two answers are offered.
            Assert.False(UnityEngine.Object.FindObjectOfType<CanvasEvent>().Buttons[2].gameObject.activeSelf);
            Example.Clicks.Run("call CanvasEvent.ClickChoice 0");
            // The long wait covers the whole rain, up to the moment the Go button shows.
            Engine.Wait(28f);
            Assert.True(MainGameplayUI.Instance.ButtonGo.activeSelf);
            List<CoinBoardItem> coins = MainGameplay.Instance.Board.Cases.Select(c => c.CurrentItemOnTile).OfType<CoinBoardItem>().ToList();
            Assert.NotEmpty(coins);
            Assert.All(coins, c => Assert.Equal(3, c.Gold));
            // A summed life below the summed maximum shows that at least one hit landed.
            Assert.True(MainGameplay.Instance.PlayerUnits.Sum(u => u.Life) < MainGameplay.Instance.PlayerUnits.Sum(u => u.LifeMax));

            // The easy rain's cannon shells have all landed, leaving coins, when the way on is shown.
            StartInProcess(87, 2);
            // The #2 suffix clicks the second marker, which on seed 87 leads to the easy rain.
            Example.Clicks.Run("call LocationNodeTarget#2.OnClick");
            Engine.Wait(1f);
            Example.Clicks.Run("call CanvasEvent.ClickChoice 0");
            // WaitFor gives up after 40 seconds and returns false, which fails the test instead of
            // hanging it.
            Assert.True(Engine.WaitFor(() => MainGameplayUI.Instance.ButtonGo.activeSelf, 40f));
            // No BulletAreaCase object is left once the way on is shown.
            Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(BulletAreaCase)));
            Assert.Contains(MainGameplay.Instance.Board.Cases, c => c.CurrentItemOnTile is CoinBoardItem);

            string easyRefused = Resume(87, 2);
            string output = Play(easyRefused, "call LocationNodeTarget#2.OnClick", "wait 2", "call CanvasEvent.ClickChoice 1", "wait 1");
            Assert.Contains("ChooseEvent , 1, Take the other road", output);
            RunSave save = GameHost.RunOf(easyRefused);
            Assert.Equal(5, save.NodeIndex);
            // The six heroes keep their full total of 260 life, so taking the other road costs no
            // life.
            Assert.Equal(60 * 2 + 35 * 4, save.Heroes.Sum(h => h.Life));
        }

        [Fact]
        public void ChoiceEventAppliesGoldHeroLifeAndItemConsequences()
        {
            string traveller = Resume(2, 1);
            string output = Play(traveller, "call LocationNodeTarget.OnClick", "wait 2", "call CanvasEvent.ClickChoice 0", "wait 2");
            // The log line carries the event's class, the choice index and its label, so it pins
            // down both the event reached and the answer taken.
            Assert.Contains("ChooseEvent Assets.Scripts.GameEvent.SimpleGameEvent, 0, Pay for his care", output);
            RunSave save = GameHost.RunOf(traveller);
            Assert.Equal(4, save.NodeIndex);
            // Paying for his care costs 15 of the 50 gold, and the traveller joins as a seventh
            // hero.
            Assert.Equal(35, save.Gold);
            Assert.Equal(7, save.Heroes.Count);

            string crossroads = Resume(30, 1);
            // The crossroads' third choice finds an item, so its popup must be closed before the
            // event ends and the run is saved.
            Play(crossroads, "call LocationNodeTarget#2.OnClick", "wait 2", "call CanvasEvent.ClickChoice 2", "wait 2",
                "call CanvasItemFound.OnClickClose", "wait 1");
            save = GameHost.RunOf(crossroads);
            Assert.Equal(4, save.NodeIndex);
            // Item 16 lands in some group while the total life drops below the full 260, so this
            // choice both rewards and hurts.
            Assert.Contains(16, save.Groups.SelectMany(g => g.Items));
            Assert.True(save.Heroes.Sum(h => h.Life) < 60 * 2 + 35 * 4);
        }

        [Fact]
        public void UnaffordableChoiceIsDisabledAndARecruitOfANewClassStaysInTheRun()
        {
            // With only 10 gold, the traveller's paid first choice is disabled while the other two
            // stay enabled.
            StartInProcess(2, 1, r => r.Gold = 10);
            Example.Clicks.Run("call LocationNodeTarget.OnClick");
            Engine.Wait(2f);
            CanvasEvent canvas = UnityEngine.Object.FindObjectOfType<CanvasEvent>();
            Assert.Equal(new[] { false, true, true }, canvas.Buttons.Select(b => b.GetComponent<UnityEngine.UI.Button>().enabled));

            string camp = Resume(1, 1);
            Play(camp, "call LocationNodeTarget.OnClick", "wait 2", "call CanvasEvent.ClickChoice 0", "wait 2");
            RunSave save = GameHost.RunOf(camp);
            // A volunteer of a class missing from the team adds a Peasant group as well as a
            // living Peasant hero.
            Assert.Contains(save.Groups, g => g.HeroClass == (int)HeroClass.Peasant);
            Assert.Contains(save.Heroes, h => h.ClassType == (int)HeroClass.Peasant && h.Life > 0);
        }

        [Fact]
        public void FountainUpgradesAnItemRecruitsAHeroOrGivesABlessing()
        {
            // The first group starts with item 1, and the upgrade leaves item 3 in its place.
            string upgrade = Resume(2, 8, r => r.Groups[0].Items.Add(1));
            string output = Play(upgrade, "call LocationNodeTarget.OnClick", "wait 1", "call CanvasChooseBenediction.OnClickUpgradeItem", "wait 2");
            Assert.Contains("ChooseFountain ItemUpgrade", output);
            Assert.Equal(new[] { 3 }, GameHost.RunOf(upgrade).Groups[0].Items);

            string recruit = Resume(2, 8);
            Play(recruit, "call LocationNodeTarget.OnClick", "wait 1", "call CanvasChooseBenediction.OnClickRecruitHero", "wait 2");
            RunSave save = GameHost.RunOf(recruit);
            Assert.Equal(7, save.Heroes.Count);
            Assert.All(save.Heroes, h => Assert.True(h.Life > 1));

            string blessing = Resume(2, 8);
            output = Play(blessing, "call LocationNodeTarget.OnClick", "wait 1", "call CanvasChooseBenediction.OnClickBlessing", "wait 2");
            Assert.Contains("ChooseFountain GetBlessing", output);
            save = GameHost.RunOf(blessing);
            Assert.NotEqual(0, save.CurrentBenediction);
            // A new blessing starts with 5 turns.
            Assert.Equal(5, save.CurrentBenedictionTurnRemaining);
        }

        [Fact]
        public void FountainLengthensABlessingOrLiftsACurse()
        {
            // An active blessing with 2 turns left gains the same 5 turns, which makes 7.
            string blessed = Resume(2, 8, r => { r.CurrentBenediction = (int)EventSpecialEffectType.BenedictionMoreGold; r.CurrentBenedictionTurnRemaining = 2; });
            Play(blessed, "call LocationNodeTarget.OnClick", "wait 1", "call CanvasChooseBenediction.OnClickBlessing", "wait 2");
            Assert.Equal(7, GameHost.RunOf(blessed).CurrentBenedictionTurnRemaining);

            // Against a curse the same button removes it, logs RemoveCurse and resets the effect
            // to 0.
            string cursed = Resume(2, 8, r => { r.CurrentBenediction = (int)EventSpecialEffectType.MaledictionNoGold; r.CurrentBenedictionTurnRemaining = 2; });
            string output = Play(cursed, "call LocationNodeTarget.OnClick", "wait 1", "call CanvasChooseBenediction.OnClickBlessing", "wait 2");
            Assert.Contains("ChooseFountain RemoveCurse", output);
            Assert.Equal(0, GameHost.RunOf(cursed).CurrentBenediction);
        }

        [Fact]
        public void BlessingAndCurseChangeTheGoldOfTheirLastFightAndCountDown()
        {
            // Each scenario plays the same seed-21 fight from a fresh save, with the effect set to
            // 1 turn left (0 for none), and returns the gold gained over the starting 50. Single
            // checks that exactly one encounter was recorded.
            int Gained(EventSpecialEffectType effect, out RunSave save)
            {
                string folder = Resume(21, 1, r => { r.CurrentBenediction = (int)effect; r.CurrentBenedictionTurnRemaining = effect == EventSpecialEffectType.None ? 0 : 1; });
                Play(folder, "call LocationNodeTarget.OnClick", "wait 17");
                save = GameHost.RunOf(folder);
                Assert.Single(save.Encounters);
                return save.Gold - 50;
            }

            int plain = Gained(EventSpecialEffectType.None, out _);
            int blessed = Gained(EventSpecialEffectType.BenedictionMoreGold, out RunSave blessedSave);
            int cursed = Gained(EventSpecialEffectType.MaledictionNoGold, out RunSave cursedSave);

            Assert.True(plain > 0);
            // Example: if the plain fight pays 12 gold, the blessed fight must pay 24 and the
            // cursed fight 0.
            Assert.Equal(2 * plain, blessed);
            Assert.Equal(0, cursed);
            // The reward of an effect's last fight still follows it.
            Assert.Equal(0, blessedSave.CurrentBenedictionTurnRemaining);
            Assert.Equal(0, cursedSave.CurrentBenedictionTurnRemaining);
        }

        [Fact]
        public void RatingPromptAfterAVictoryRemembersAYesAndOpensTheStore()
        {
            // ForceDamage 5000 ends the fight at once, and the end script steps through the
            // game-over screens back to choosing an adventure.
            string[] victory = { "call LocationNodeTarget.OnClick", "wait 3", "call EnemyView.ForceDamage 5000", "wait 8" };
            string[] end = { "call CanvasGameOver.ClickAchievements", "wait 6", "call CanvasGameOver.ClickNextGems", "wait 1" };
            // The victory at node 10 brings up the rating prompt before the game-over screens.
            string yes = Resume(2, 10, null, g => g.CurrentAdventure = 3);
            string output = Play(yes, victory.Concat(new[] { "call CanvasRate.OnClickYes", "wait 4" }).Concat(end).ToArray());
            Assert.Contains("OpenURL market://details?id=", output);
            Assert.Contains("Analytics RateYes", output);
            // A yes is kept as "voted":1 in the PlayerPrefs file inside the save folder.
            Assert.Contains("\"voted\":1", File.ReadAllText(Path.Combine(yes, "PlayerPrefs.json")));
            Assert.Contains("== scene ChooseAdventure", output);

            string no = Resume(2, 10, null, g => g.CurrentAdventure = 3);
            output = Play(no, victory.Concat(new[] { "call CanvasRate.OnClickNo", "wait 4" }).Concat(end).ToArray());
            Assert.Contains("Analytics RateNo", output);
            Assert.Contains("== scene ChooseAdventure", output);
            // A no leaves no voted key, whether or not the file exists.
            Assert.False(File.Exists(Path.Combine(no, "PlayerPrefs.json")) && File.ReadAllText(Path.Combine(no, "PlayerPrefs.json")).Contains("voted"));

            // The folder is reused with fresh saves but keeps its PlayerPrefs, so the remembered
            // vote must stop the prompt from showing again.
            WriteSaves(yes, 2, 10, null, g => g.CurrentAdventure = 3);
            output = Play(yes, victory.Concat(end).ToArray());
            Assert.DoesNotContain("Analytics Rate", output);
            Assert.Contains("== scene ChooseAdventure", output);
        }

        [Fact]
        public void FightLostByEveryGroupDeletesTheRunAndGivesGemsPerEncounterAndLeaderXp()
        {
            // With every hero at 1 life, every group loses the seed-15 fight.
            string folder = Resume(15, 1, r =>
            {
                foreach (Hero hero in r.Heroes)
                {
                    hero.Life = 1;
                }
                // Clones keep the static template unchanged while Gauvin leads the run and is
                // unlocked in the global save, where his experience is checked afterward.
                r.Leaders.Add(Gauvin.Clone());
                // These two earlier encounters, a normal fight and a hard fight, are what the gems
                // and the experience are counted from.
                r.Encounters.Add(new Encouter { EncounterType = (int)Encounter.EncounterType.NormalFight, Enemies = { (int)EnemyType.Gobelin } });
                r.Encounters.Add(new Encouter { EncounterType = (int)Encounter.EncounterType.HardFight, Enemies = { (int)EnemyType.GobelinSiege } });
            }, g => g.LeadersUnlocked.Add(Gauvin.Clone()));

            // Double gems is tried with no ad ready, the confirmation is dismissed, and the
            // screens are stepped through back to the menu.
            string output = Play(folder, "call LocationNodeTarget.OnClick", "wait 20",
                "call CanvasGameOver.ClickDoubleGems", "call CanvasConfirmation.OkButton.onClick.Invoke",
                "call CanvasGameOver.ClickNextGems", "wait 4", "call CanvasGameOver.ClickNextLeader", "wait 1");

            Assert.Contains("Start FIGHT ENNEMY", output);
            Assert.Contains("No rewarded video ready for DoubleGem", output);
            // Only the last scene line printed is checked, so MainMenu must be where the game ends
            // up, wherever else it appeared.
            Assert.EndsWith("== scene MainMenu", output.Split('\n').Last(l => l.StartsWith("== scene")).Trim());
            Assert.False(File.Exists(Path.Combine(folder, "save", "slot0", "runSave.dat")));
            GlobalSave save = GameHost.GlobalOf(folder);
            // The 100 starting gems plus 5 for the normal encounter and 10 for the hard one; the
            // failed double leaves the total undoubled.
            Assert.Equal(100 + 5 + 10, save.Gems);
            LeaderGenerated leader = Assert.Single(save.LeadersUnlocked);
            // The last encounter's experience crosses the next level's threshold.
            Assert.Equal(75 + 10 + 20, leader.Xp);
            // 75 + 10 + 20 = 105 experience reaches level 2.
            Assert.Equal(2, leader.Level);
            Assert.Empty(save.CollectionEnemies);
        }

        [Fact]
        public void RunEffectsScaleTheGemsAndALostGroupCanEndTheRun()
        {
            string folder = Resume(2, 1, r =>
            {
                // Both run effects are stored by their enum index in the run save.
                r.RunEffectIndexes.Add((int)RunEffectType.TripleGold);
                r.RunEffectIndexes.Add((int)RunEffectType.GroupLostGameOver);
                r.Encounters.Add(new Encouter { EncounterType = (int)Encounter.EncounterType.NormalFight, Enemies = { (int)EnemyType.Gobelin } });
                r.Encounters.Add(new Encouter { EncounterType = (int)Encounter.EncounterType.HardFight, Enemies = { (int)EnemyType.GobelinSiege } });
            });

            // ForceKill wipes out a group, and with the lost-group effect the run ends right away.
            Play(folder, "call HeroGroupView.ForceKill", "wait 5", "call CanvasGameOver.ClickNextGems", "wait 1");

            // 0.5 for triple gold and 1.5 for a lost group: (1 + 0.5) x 0.5 = 0.75 a gem, floored by encounter.
            Assert.Equal(100 + 3 + 7, GameHost.GlobalOf(folder).Gems);
            // Using the 5 and 10 gems that the previous test gets from these two encounters, 0.75
            // each gives 3.75, floored to 3, and 7.5, floored to 7. The run save is deleted as in
            // a full loss.
            Assert.False(File.Exists(Path.Combine(folder, "save", "slot0", "runSave.dat")));
        }
    }
}
