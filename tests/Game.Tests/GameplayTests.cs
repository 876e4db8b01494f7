using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The MainGameplay scene: the run map, the fight events and their rewards, the hero groups and
    /// the input that moves them.
    /// </summary>
    public class GameplayTests
    {
        static readonly HeroClass[] RangedTeam = { HeroClass.Archer, HeroClass.FireMagician, HeroClass.Healer };

        static string Slot(string folder)
        {
            return Path.Combine(folder, "save", "slot0");
        }

        static RunSave Run(string folder)
        {
            string file = Path.Combine(Slot(folder), "runSave.dat");
            return File.Exists(file) ? RunSave.Parser.ParseFrom(File.ReadAllBytes(file)) : null;
        }

        static GlobalSave Global(string folder)
        {
            return GlobalSave.Parser.ParseFrom(File.ReadAllBytes(Path.Combine(Slot(folder), "globalSave.dat")));
        }

        /// <summary>A save folder holding a run in progress (and the player's global save when given).</summary>
        static string Saved(RunSave run, GlobalSave global = null)
        {
            string folder = GameHost.NewSaveFolder();
            Directory.CreateDirectory(Slot(folder));
            File.WriteAllBytes(Path.Combine(Slot(folder), "runSave.dat"), run.ToByteArray());
            File.WriteAllBytes(Path.Combine(Slot(folder), "globalSave.dat"), (global ?? new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue }).ToByteArray());
            return folder;
        }

        /// <summary>A run of the first world on the map of that seed: three level-1 heroes per class.</summary>
        static RunSave Team(int seed, params HeroClass[] classes)
        {
            var run = new RunSave { RunSeed = seed, WorldDifficulty = 1, ItemsPowerPool = 1 };
            foreach (HeroClass heroClass in classes)
            {
                run.Groups.Add(new RunSave.Types.Group { HeroClass = (int)heroClass, Level = 1 });
                for (int i = 0; i < 3; i++)
                {
                    run.Heroes.Add(new RunSave.Types.Hero { ClassType = (int)heroClass });
                }
            }
            return run;
        }

        /// <summary>The map of the first world that a run of this seed crosses, made by the game's generator.</summary>
        static GameHistoryData Map(int seed)
        {
            GameHost.ResetEngine();
            GameHost.Make<SaveManager>();
            GameHost.Make<PlayerGameplay>();
            GameHost.Make<AdventureManager>();
            SaveManager.Instance.CurrentRunSave = new RunSave { RunSeed = seed };
            GameHistoryData map = PlayerGameplay.Instance.GameHistoryData;
            map.Clean();
            map.Initialize(0);
            return map;
        }

        static LocationNode Parent(GameHistoryData map, LocationNode node)
        {
            return map.Nodes.Values.FirstOrDefault(n => n.NextNodes.Contains(node));
        }

        /// <summary>
        /// Places the run on the map one step before the location: the run stands on its parent,
        /// having come from the start; the location is the parent's exit number target (from 1).
        /// </summary>
        static RunSave Before(GameHistoryData map, LocationNode location, RunSave run, out int target)
        {
            LocationNode parent = Parent(map, location);
            run.NodeIndex = parent.Id;
            for (LocationNode previous = Parent(map, parent); previous != null; previous = Parent(map, previous))
            {
                run.NodesVisited.Insert(0, previous.Id);
            }
            target = parent.NextNodes.IndexOf(location) + 1;
            return run;
        }

        /// <summary>The first seed whose first world holds, past its first fights, a location that matches.</summary>
        static int Seed(Func<LocationNode, bool> wanted, out GameHistoryData map, out LocationNode location)
        {
            for (int seed = 1; seed < 1000; seed++)
            {
                map = Map(seed);
                location = map.Nodes.Values.FirstOrDefault(n => n.Depth >= 2 && wanted(n));
                if (location != null)
                {
                    return seed;
                }
            }
            throw new InvalidOperationException("no map holds that location");
        }

        static bool IsEvent(LocationNode node, GameEventType type)
        {
            return node.Type == LocationNode.NodeType.Event && node.Parameters[0] == (int)type;
        }

        /// <summary>A run of the ranged team standing before the last location before the boss.</summary>
        static RunSave BeforeBoss(out int target)
        {
            GameHistoryData map = Map(1234);
            return Before(map, map.Generator.BossNode, Team(1234, HeroClass.Warrior, HeroClass.Archer, HeroClass.Healer), out target);
        }

        static readonly string[] ClassicRunFromTheMenu =
        {
            "wait 3", "call MainMenuScene.ClickCheat", "call MainMenuScene.OnClickClassicMenu",
            "call MainMenuScene.OnClickClassicNormal", "wait 1", "call MainMenuScene.OnClickClassicNormal", "wait 1",
            "call TeamBuildingScene.OnClickNext", "wait 1", "call TeamBuildingLeaderScene.OnClickNext", "wait 2",
        };

        [Fact]
        public void ClassicRunFromTheMenuShowsTheMapPlaysTheChosenFightAndSaves()
        {
            string folder = GameHost.NewSaveFolder();

            string output = GameHost.Run(folder, ClassicRunFromTheMenu.Concat(new[]
            {
                "call MainGameplayUI.OnClickGo", "call LocationNodeTarget#2.OnClick", "wait 15",
                "call CanvasItemFound.OnClickClose", "wait 2",
            }).ToArray());

            Assert.Contains("== scene MainGameplay", output);
            Assert.Contains("Start FIGHT ENNEMY", output);
            Assert.DoesNotContain("Exception", output);
            RunSave run = Run(folder);
            Assert.Equal(2, run.NodeIndex);
            Assert.Equal(new[] { 0 }, run.NodesVisited);
            Assert.InRange(run.Gold, 10, 15);
            Encounter.EncounterType type = (Encounter.EncounterType)Assert.Single(run.Encounters).EncounterType;
            Assert.Equal(Encounter.EncounterType.NormalFight, type);
            GlobalSave global = Global(folder);
            Assert.True(global.ClassicModeUnlocked);
            Assert.Equal(1, Assert.Single(global.CollectionEnemies).KillCount);
        }
    }
}
