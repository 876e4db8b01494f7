/*
 * Plays the new-player click script from new-player.txt against a fresh save folder and checks the
 * whole log. No line may start with "! " or "Exception:", and the scenes must open in one fixed
 * order. Analytics lines must show that the tutorial was won and a leader was bought before the
 * last gameplay scene, and a fight, an event choice and a win after it. The saved global file is
 * then checked for the final tutorial step, the one leader's progress, the adventure index, kill
 * counts and the gem balance after one summon.
 */
using System;
using System.IO;
using System.Linq;
using com.pelnerix.dts;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WholeGameTests
    {
        [Fact]
        public void NewPlayerClicksOfTheReadmeGoFromTheIntroThroughTheTutorialTheShopAndAnAdventureBackToTheMenu()
        {
            string folder = GameHost.NewSaveFolder();

            // The script file is read from the test's output directory, so it has to be copied
            // there with the build.
            string output = GameHost.Run(folder, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "new-player.txt")));

            // Lines are split on '\n' and stripped of a trailing '\r', so exact comparisons also
            // hold for Windows line endings.
            string[] lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Assert.DoesNotContain(lines, l => l.StartsWith("! ") || l.StartsWith("Exception:"));
            Assert.Equal(
                new[] { "Boot", "MainMenu", "MainGameplay", "MainMenu", "ChooseAdventure", "PrepareAdventure", "TeamBuildingLeader", "MainGameplay", "MainMenu" },
                lines.Where(l => l.StartsWith("== scene ")).Select(l => l.Substring(9)));
            // The tutorial run is won, a leader is summoned, then the adventure has its fights and
            // an event before it is won too.
            int adventure = Array.LastIndexOf(lines, "== scene MainGameplay");
            Assert.Contains(lines.Take(adventure), l => l.StartsWith("Analytics LevelComplete"));
            Assert.Contains(lines.Take(adventure), l => l.StartsWith("Analytics BuyLeader "));
            // Everything from the last gameplay scene on belongs to the adventure run.
            string[] run = lines.Skip(adventure).ToArray();
            Assert.Contains("Start FIGHT ENNEMY", run);
            Assert.Contains(run, l => l.StartsWith("Analytics ChooseEvent "));
            Assert.Contains(run, l => l.StartsWith("Analytics LevelComplete"));

            GlobalSave save = GlobalSave.Parser.ParseFrom(File.ReadAllBytes(Path.Combine(folder, "save", "slot0", "globalSave.dat")));
            // The save ends at the GameModes tutorial step.
            Assert.Equal((int)TutorialUI.TutorialState.GameModes, save.TutorialStep);
            GlobalSave.Types.LeaderGenerated leader = Assert.Single(save.LeadersUnlocked);
            // Either condition counts, since enough XP may already have been turned into a level.
            Assert.True(leader.Xp > 0 || leader.Level > 1);
            Assert.Equal(2, save.CurrentAdventure);
            // The adventure's kills must be recorded per enemy type: two of the boss and one of
            // the other.
            Assert.Equal(2, save.CollectionEnemies.Single(e => e.Type == (int)EnemyType.BossToad).KillCount);
            Assert.Equal(1, save.CollectionEnemies.Single(e => e.Type == (int)EnemyType.DoubleChicken).KillCount);
            int summonPrice = Resources.Load<GameObject>("UI/ShopCanvas").GetComponent<ShopCanvas>().PriceLootBoxes[0];
            // Gems since install minus one first loot-box price must equal the balance, so one
            // summon is the only thing the gems paid for.
            Assert.Equal(save.GemsSinceInstall - summonPrice, save.Gems);
            Assert.True(save.Gems > 0);
            // Winning the adventure must also leave no run save behind.
            Assert.False(File.Exists(Path.Combine(folder, "save", "slot0", "runSave.dat")));
        }
    }
}
