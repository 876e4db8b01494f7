/*
 * Tests drive the MainGameplay scene in two ways. Scripted runs use GameHost.Run on a save folder
 * with lines of "wait n" and "call Type.Method", then check the printed output and the run and
 * global saves read back from that folder. In-process runs start with GameHost.StartRun, drive
 * input through Click, Swipe and Tap, and poll live objects with Engine.WaitFor. For scripted
 * runs, Seed scans seeds with the game's own map generator for a wanted location, and Before
 * places the run one step ahead of it. Map resets the engine on every call, so seeds are searched
 * before an in-process run starts.
 */
using System;
using System.IO;
using System.Linq;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The MainGameplay scene: the run map, the fight events and their rewards, the hero groups and
    /// the input that moves them.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// A three-class team shared by the event and debug tests through GameHost.Team.
        /// </summary>
        static readonly HeroClass[] RangedTeam = { HeroClass.Archer, HeroClass.FireMagician, HeroClass.Healer };

        /// <summary>
        /// The save slot directory inside a save folder; Saved writes both save files here.
        /// </summary>
        static string Slot(string folder)
        {
            return Path.Combine(folder, "save", "slot0");
        }

        /// <summary>A save folder holding a run in progress (and the player's global save when given).</summary>
        static string Saved(RunSave run, GlobalSave global = null)
        {
            // A fresh folder per call, so tests that save several runs keep them apart.
            string folder = GameHost.NewSaveFolder();
            Directory.CreateDirectory(Slot(folder));
            File.WriteAllBytes(Path.Combine(Slot(folder), "runSave.dat"), run.ToByteArray());
            // Both files are always written in protobuf binary; without a given global save a
            // default one with version 104 is used.
            File.WriteAllBytes(Path.Combine(Slot(folder), "globalSave.dat"), (global ?? new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue }).ToByteArray());
            return folder;
        }

        /// <summary>The map of the first world that a run of this seed crosses, made by the game's generator.</summary>
        static GameHistoryData Map(int seed)
        {
            // Each call discards the previous engine state, so map, location and singletons from
            // earlier calls are no longer live.
            GameHost.ResetEngine();
            GameHost.Make<SaveManager>();
            GameHost.Make<PlayerGameplay>();
            GameHost.Make<AdventureManager>();
            // The seed must be on the current run save before the map is read, cleaned and
            // initialized for world index 0.
            SaveManager.Instance.CurrentRunSave = new RunSave { RunSeed = seed };
            GameHistoryData map = PlayerGameplay.Instance.GameHistoryData;
            map.Clean();
            map.Initialize(0);
            return map;
        }

        static LocationNode Parent(GameHistoryData map, LocationNode node)
        {
            // Returns the first node whose exits include this one, or null for the start node,
            // which no node points to; Before's loop stops on that null.
            return map.Nodes.Values.FirstOrDefault(n => n.NextNodes.Contains(node));
        }

        /// <summary>
        /// Places the run on the map one step before the location: the run stands on its parent,
        /// having come from the start; the location is the parent's exit number target (from 1).
        /// </summary>
        static RunSave Before(GameHistoryData map, LocationNode location, RunSave run, out int target)
        {
            // The location must not be the start node, or parent is null and the next line throws;
            // Seed's Depth >= 2 filter rules this out.
            LocationNode parent = Parent(map, location);
            run.NodeIndex = parent.Id;
            // Walks up from the grandparent to the start, inserting at index 0 so NodesVisited
            // runs start-first. For start 0 -> 3 -> parent 7 -> location, the list gets 3 and then
            // 0 before it, giving [0, 3], with 7 as NodeIndex.
            for (LocationNode previous = Parent(map, parent); previous != null; previous = Parent(map, previous))
            {
                run.NodesVisited.Insert(0, previous.Id);
            }
            // Exits count from 1 to match the LocationNodeTarget#n names clicked by the scripts; a
            // location at index 1 of its parent's exits gives target 2.
            target = parent.NextNodes.IndexOf(location) + 1;
            // The given run is changed in place and returned, so callers that reuse a run clone it
            // first.
            return run;
        }

        /// <summary>The first seed whose first world holds, past its first fights, a location that matches.</summary>
        static int Seed(Func<LocationNode, bool> wanted, out GameHistoryData map, out LocationNode location)
        {
            // Seeds 1 to 999 are tried in order, each through Map, so a search can rebuild the
            // engine many times.
            for (int seed = 1; seed < 1000; seed++)
            {
                map = Map(seed);
                // Depth >= 2 keeps the location past the first step, so it has a parent and the
                // run has a history before it.
                location = map.Nodes.Values.FirstOrDefault(n => n.Depth >= 2 && wanted(n));
                if (location != null)
                {
                    return seed;
                }
            }
            // The out values from the last seed tried are not meant to be used once this throws.
            throw new InvalidOperationException("no map holds that location");
        }

        /// <summary>The first seed whose map starts with a fight against a goblin at its first exit.</summary>
        static int SeedFirstFightingGobelins()
        {
            // The loop has no upper bound; it runs until the start node's first exit holds a
            // goblin as Parameters[0].
            int seed = 1;
            while (Map(seed).Generator.FirstNode.NextNodes[0].Parameters[0] != (int)EnemyType.Gobelin)
            {
                seed++;
            }
            return seed;
        }

        static bool IsFight(LocationNode node)
        {
            return node.Type == LocationNode.NodeType.NormalFight;
        }

        static bool IsEvent(LocationNode node, GameEventType type)
        {
            // Event nodes keep their event type in Parameters[0], while fight nodes keep an enemy
            // type there.
            return node.Type == LocationNode.NodeType.Event && node.Parameters[0] == (int)type;
        }

        /// <summary>A run standing on a location that leads to the boss.</summary>
        static RunSave BeforeBoss(out int target)
        {
            // A fixed seed, so every call gives the same map and boss target.
            GameHistoryData map = Map(1234);
            return Before(map, map.Generator.BossNode, GameHost.Team(1234, 6, HeroClass.Warrior, HeroClass.Archer, HeroClass.Healer), out target);
        }

        static void Click(string line)
        {
            // Runs one script line in-process against the live scene, unlike GameHost.Run, which
            // plays a whole script on a save folder.
            Example.Clicks.Run(line);
        }

        /// <summary>
        /// Goes from the main menu through team building into a new classic run; tests append their
        /// own lines after it.
        /// </summary>
        static readonly string[] ClassicRunFromTheMenu =
        {
            "wait 3", "call MainMenuScene.ClickCheat", "call MainMenuScene.OnClickClassicMenu",
            "call MainMenuScene.OnClickClassicNormal", "wait 1", "call MainMenuScene.OnClickClassicNormal", "wait 1",
            "call TeamBuildingScene.OnClickNext", "wait 1", "call TeamBuildingLeaderScene.OnClickNext", "wait 2",
        };

        [Fact]
        public void ClassicRunFromTheMenuShowsTheMapPlaysTheChosenFightAndSaves()
        {
            // An empty folder, so the run is created by the menu script rather than loaded.
            string folder = GameHost.NewSaveFolder();

            string output = GameHost.Run(folder, ClassicRunFromTheMenu.Concat(new[]
            {
                "call MainGameplayUI.OnClickGo", "call LocationNodeTarget#1.OnClick", "wait 15",
                "call CanvasItemFound.OnClickClose", "wait 2",
            }).ToArray());

            Assert.Contains("== scene MainGameplay", output);
            Assert.Contains("Start FIGHT ENNEMY", output);
            Assert.DoesNotContain("Exception", output);
            RunSave run = GameHost.RunOf(folder);
            // The run moved from the start node 0 to node 1, the first exit, and recorded the
            // start as visited.
            Assert.Equal(1, run.NodeIndex);
            Assert.Equal(new[] { 0 }, run.NodesVisited);
            // One normal fight gives between 10 and 15 gold.
            Assert.InRange(run.Gold, 10, 15);
            Encounter.EncounterType type = (Encounter.EncounterType)Assert.Single(run.Encounters).EncounterType;
            Assert.Equal(Encounter.EncounterType.NormalFight, type);
            GlobalSave global = GameHost.GlobalOf(folder);
            Assert.True(global.ClassicModeUnlocked);
            // The single enemy kind fought appears once in the collection with one kill.
            Assert.Equal(1, Assert.Single(global.CollectionEnemies).KillCount);
        }

        [Fact]
        public void ResumedRunReturnsToItsMapAndTheBossOpensTheNextWorldOrWinsTheLastOne()
        {
            // Classic mode: beating the boss moves the run into world 1 at its start node with an
            // empty history.
            string classic = Saved(BeforeBoss(out int target));
            EnemyType boss = WorldsDefinitions.Instance.WorldsAvailable[0].Boss;

            // The long wait covers the boss fight before the item window is closed.
            string output = GameHost.Run(classic, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 55",
                "call CanvasItemFound.OnClickClose", "wait 4");

            Assert.Contains("== scene MainGameplay", output);
            Assert.Contains("Timer Boss", output);
            RunSave run = GameHost.RunOf(classic);
            Assert.Equal(1, run.WorldIndex);
            Assert.Equal(0, run.NodeIndex);
            Assert.Empty(run.NodesVisited);
            // Difficulty and item power both reach 2 after the first world's boss.
            Assert.Equal(2, run.WorldDifficulty);
            Assert.Equal(2, run.ItemsPowerPool);
            RunSave.Types.Encouter encounter = Assert.Single(run.Encounters);
            Assert.Equal(Encounter.EncounterType.BossFight, (Encounter.EncounterType)encounter.EncounterType);
            Assert.Equal(new[] { (int)boss }, encounter.Enemies);
            Assert.InRange(run.Gold, 10, 15);
            // The boss reward item is the only one in the collection.
            Assert.Single(GameHost.GlobalOf(classic).CollectionItems);

            // An adventure of one world is won by its boss: no reward, the run ends in victory.
            string adventure = Saved(BeforeBoss(out target), new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue, CurrentAdventure = 4 });
            output = GameHost.Run(adventure, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 50");
            Assert.Contains("Analytics LevelComplete", output);
            // No run save is left once the adventure is won.
            Assert.Null(GameHost.RunOf(adventure));
            Assert.Equal(1, Assert.Single(GameHost.GlobalOf(adventure).CollectionEnemies).KillCount);
        }

        [Fact]
        public void DoubleFightRecordsAHardEncounterAndGivesAnItemOrMoreGold()
        {
            int seed = Seed(n => n.Type == LocationNode.NodeType.DoubleFight && n.Parameters[0] == (int)EnemyType.GobelinAssassin, out GameHistoryData map, out LocationNode fight);
            // The run stands just before the double fight, so clicking the target starts it.
            string folder = Saved(Before(map, fight, GameHost.Team(seed, 6, HeroClass.Warrior, HeroClass.Archer, HeroClass.FireMagician), out int target));

            string output = GameHost.Run(folder, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 30",
                "call CanvasItemFound.OnClickClose", "wait 3");

            Assert.DoesNotContain("Exception", output);
            RunSave run = GameHost.RunOf(folder);
            Assert.Equal(fight.Id, run.NodeIndex);
            RunSave.Types.Encouter encounter = Assert.Single(run.Encounters);
            Assert.Equal(Encounter.EncounterType.HardFight, (Encounter.EncounterType)encounter.EncounterType);
            // A double fight records its first two parameters as the encounter's enemies.
            Assert.Equal(fight.Parameters.Take(2), encounter.Enemies);
            bool itemWon = run.Groups.Any(g => g.Items.Count > 0);
            // An item won on any group adds exactly one collection entry; with no item the reward
            // is gold instead.
            Assert.Equal(itemWon ? 1 : 0, GameHost.GlobalOf(folder).CollectionItems.Count);
            // Gold falls in 10 to 19 with an item and in 30 to 39 without, so the two cases do not
            // overlap.
            Assert.InRange(run.Gold, itemWon ? 10 : 30, itemWon ? 19 : 39);
        }

        [Fact]
        public void ChoiceFightsGoOnOrStopAsChosen()
        {
            // The chosen event must have a Froggy fight among its exits; the next-fight case below
            // walks to one of its fights.
            int seed = Seed(n => IsEvent(n, GameEventType.TwoFightInARow) && n.NextNodes.Exists(f => IsFight(f) && f.Parameters[0] == (int)EnemyType.Froggy), out GameHistoryData map, out LocationNode twoFights);
            RunSave before = Before(map, twoFights, GameHost.Team(seed, 6, RangedTeam), out int target);

            string fightOn = Saved(before);
            // Choice 0 goes on to both fights; the 35 second wait covers them before the item
            // window is closed.
            GameHost.Run(fightOn, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 25",
                "call CanvasEvent.ClickChoice 0", "wait 35", "call CanvasItemFound.OnClickClose", "wait 3");
            RunSave.Types.Encouter both = Assert.Single(GameHost.RunOf(fightOn).Encounters);
            Assert.Equal(Encounter.EncounterType.HardFight, (Encounter.EncounterType)both.EncounterType);
            // The two chained fights use parameters 2 and 3 of the event node as their enemies.
            Assert.Equal(twoFights.Parameters.Skip(2).Take(2), both.Enemies);
            Assert.True(GameHost.RunOf(fightOn).Gold >= 10);

            // Cloned so that before stays unchanged for the later folders saved from it.
            RunSave blessed = before.Clone();
            blessed.CurrentBenediction = (int)EventSpecialEffectType.MaledictionHideLifeBar;
            blessed.CurrentBenedictionTurnRemaining = 2;
            string retreat = Saved(blessed);
            GameHost.Run(retreat, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 25",
                "call CanvasEvent.ClickChoice 1", "wait 3");
            Assert.Empty(GameHost.RunOf(retreat).Encounters);
            // Retreating gives no gold and leaves the run on the event node.
            Assert.Equal(0, GameHost.RunOf(retreat).Gold);
            Assert.Equal(twoFights.Id, GameHost.RunOf(retreat).NodeIndex);
            // The fight left on retreat is stopped, so it counts as one of the curse's fights.
            Assert.Equal(1, GameHost.RunOf(retreat).CurrentBenedictionTurnRemaining);
            // The heroes, safe while the choice was open, are hit again in the next fight.
            string nextFight = Saved(before);
            // From the event node the script clicks its first fight exit; FindIndex gives its
            // 0-based position, so 1 is added to match the target names.
            GameHost.Run(nextFight, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 25",
                "call CanvasEvent.ClickChoice 1", "wait 3", "call MainGameplayUI.OnClickGo",
                "call LocationNodeTarget#" + (twoFights.NextNodes.FindIndex(IsFight) + 1) + ".OnClick", "wait 25",
                "call CanvasItemFound.OnClickClose", "wait 3");
            Assert.Single(GameHost.RunOf(nextFight).Encounters);
            // Compared with the retreat folder, whose heroes stopped without a fight.
            Assert.True(GameHost.RunOf(nextFight).Heroes.Sum(h => h.Life) < GameHost.RunOf(retreat).Heroes.Sum(h => h.Life));

            // A second search, on a new map, for the event that asks the player to spare a
            // monster.
            seed = Seed(n => IsEvent(n, GameEventType.DontKillMonster), out map, out LocationNode guardian);
            before = Before(map, guardian, GameHost.Team(seed, 6, RangedTeam), out target);

            string spare = Saved(before);
            // Choice 1 and then choice 0 spare the monster; no fight follows, so no encounter is
            // recorded.
            GameHost.Run(spare, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 20",
                "call CanvasEvent.ClickChoice 1", "wait 2", "call CanvasEvent.ClickChoice 0", "wait 2");
            Assert.Empty(GameHost.RunOf(spare).Encounters);
            Assert.NotEqual(0, GameHost.RunOf(spare).CurrentBenediction);
            // Given for two fights, the spared monster's fight being the first.
            Assert.Equal(1, GameHost.RunOf(spare).CurrentBenedictionTurnRemaining);

            string kill = Saved(before);
            // Choice 0 fights the guardian, whose enemy is parameter 2 of the event node.
            GameHost.Run(kill, "wait 3", "call LocationNodeTarget#" + target + ".OnClick", "wait 20",
                "call CanvasEvent.ClickChoice 0", "wait 20", "call CanvasItemFound.OnClickClose", "wait 3");
            RunSave.Types.Encouter killed = Assert.Single(GameHost.RunOf(kill).Encounters);
            Assert.Equal(guardian.Parameters[2], killed.Enemies.Single());
        }

        [Fact]
        public void DebugEventPlaysAnyFightOfTheWorldsAgainAndAgain()
        {
            // The team's run is saved as is, not moved before any location.
            string folder = Saved(GameHost.Team(1234, 6, RangedTeam));

            // The debug event starts fights from its own list: entry 0, then entry 1 after the
            // first fight has had time to play.
            string output = GameHost.Run(folder, "wait 3", "call MainGameplayUI.OnClickGo", "call MainGameplayUI.OnClickDebugEvent", "wait 1",
                "call DebugGameEventCanvas.ClickFights", "call DebugGameEventCanvas.ClickEntry 0", "wait 20",
                "call DebugGameEventCanvas.ClickFights", "call DebugGameEventCanvas.ClickEntry 1", "wait 4");

            // Counts the fight starts by splitting on the marker: two markers give three pieces.
            Assert.Equal(2, output.Split("Start FIGHT ENNEMY").Length - 1);
            Assert.DoesNotContain("! ", output);
            // Debug fights leave the run's encounter list empty.
            Assert.Empty(GameHost.RunOf(folder).Encounters);
        }

        [Fact]
        public void GroupIsSelectedMovedBySwipesCastsItsSpellAndStrikesFromTheFrontRow()
        {
            // The first fight must be against goblins for the melee timings below.
            int seed = SeedFirstFightingGobelins();
            GameHost.StartRun(GameHost.Team(seed, 6, HeroClass.Warrior));
            Click("call MainGameplayUI.OnClickGo");
            Click("call LocationNodeTarget.OnClick");
            EnemyView enemy = null;
            // The lambda stores the first enemy so later lines can read its life; WaitFor gives up
            // after ten seconds.
            Assert.True(Engine.WaitFor(() => (enemy = MainGameplay.Instance.Enemies.FirstOrDefault()) != null && enemy.Attackable, 10f));
            HeroGroupView warriors = Assert.Single(MainGameplay.Instance.PlayerGroups);

            // Pressing on the group's case selects it before any swipe.
            Click(GameHost.Pointer("PressPointer", GameHost.OnScreen(warriors.GetCase())));
            Assert.True(warriors.SelectionVisual.activeSelf);
            Click("call Input.ReleasePointer");
            // Swipes one row down at a time, checking each step, until the group reaches row 0.
            while (warriors.GetCase().Y > 0)
            {
                int row = warriors.GetCase().Y;
                GameHost.Swipe(warriors.GetCase(), 0, -1);
                Assert.Equal(row - 1, warriors.GetCase().Y);
            }
            int column = warriors.GetCase().X;
            // Moves one column right when the column is below 2, otherwise one column left, so the
            // group stays on the board.
            int side = column < 2 ? 1 : -1;
            GameHost.Swipe(warriors.GetCase(), side, 0);
            Assert.Equal(column + side, warriors.GetCase().X);
            // A completed swipe clears the selection.
            Assert.False(warriors.SelectionVisual.activeSelf);

            // From the back row a melee group cannot reach the enemy while its mana fills; from
            // the front row it strikes, and a tap casts its shield on its case.
            float enemyLife = enemy.Life;
            // Mana fills while the enemy's life is unchanged, proving the group did not strike
            // from row 0.
            Assert.True(Engine.WaitFor(() => warriors.Mana >= HeroGroupView.ManaMax, 12f));
            Assert.Equal(enemyLife, enemy.Life);
            GameHost.Swipe(warriors.GetCase(), 0, 1);
            GameHost.Swipe(warriors.GetCase(), 0, 1);
            // Two swipes up from row 0 put the group on row 2.
            Assert.Equal(2, warriors.GetCase().Y);
            GameHost.Tap(warriors);
            Assert.True(warriors.GetCase().HasShield());
            // Casting spends the mana, leaving less than 10.
            Assert.True(warriors.Mana < 10f);
            Assert.True(Engine.WaitFor(() => enemy.Life < enemyLife, 3f));
            // The fight ends with one encounter recorded, and the warriors are hurt without losing
            // the run.
            Assert.True(Engine.WaitFor(() => PlayerGameplay.Instance.Encounters.Count == 1, 20f));
            Assert.Contains(warriors.Units, unit => unit.Life < unit.LifeMax);
            Assert.False(MainGameplay.Instance.IsGameOver);
        }

        [Fact]
        public void ClassSpellsRecruitGiveManaAndHealEveryGroup()
        {
            int seed = SeedFirstFightingGobelins();
            // Peasants, mana healers and healers each form a group whose spell is checked below.
            RunSave run = GameHost.Team(seed, 6, HeroClass.Peasant, HeroClass.ManaHealer, HeroClass.Healer);
            // The first hero is removed from the run.
            run.Heroes.RemoveAt(0);
            foreach (RunSave.Types.Hero hero in run.Heroes)
            {
                // Heroes start at 20 life, leaving room for the heal checked at the end.
                hero.Life = 20;
            }
            foreach (RunSave.Types.Group group in run.Groups)
            {
                // Every group is set to level 1 before the run starts.
                group.Level = 1;
            }
            GameHost.StartRun(run);
            Click("call MainGameplayUI.OnClickGo");
            Click("call LocationNodeTarget.OnClick");
            HeroGroupView peasants = MainGameplay.Instance.GetGroup(HeroClass.Peasant);
            HeroGroupView manaHealers = MainGameplay.Instance.GetGroup(HeroClass.ManaHealer);
            HeroGroupView healers = MainGameplay.Instance.GetGroup(HeroClass.Healer);
            // The healers' mana is awaited as the sign that spells can be cast.
            Assert.True(Engine.WaitFor(() => healers.Mana >= HeroGroupView.ManaMax, 15f));

            // The peasants' call brings one more peasant, up to three; the mana healers give each
            // other group ten mana apiece; the healers heal every group by one attack of theirs.
            GameHost.Tap(peasants);
            Assert.Equal(3, peasants.UnitsCount);
            // Expected peasant mana is ten per mana healer unit; with three units the peasants
            // gain 30.
            float peasantMana = peasants.Mana + 10f * manaHealers.UnitsCount;
            GameHost.Tap(manaHealers);
            // Compared within a tolerance of 2.
            Assert.Equal(peasantMana, peasants.Mana, 2f);
            float lifeBefore = MainGameplay.Instance.PlayerUnits.Sum(u => u.Life);
            // The heal is measured as the healers' group damage, read before casting.
            float heal = healers.GetGroupDamage();
            GameHost.Tap(healers);
            Assert.True(healers.Mana < 10f);
            // Total life over every player unit must rise by at least one heal.
            Assert.True(MainGameplay.Instance.PlayerUnits.Sum(u => u.Life) >= lifeBefore + heal);
        }
    }
}
