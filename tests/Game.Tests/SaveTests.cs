/*
 * Checks SaveManager against a reset engine: player state is changed, the global and run saves are
 * written, and both are read back. xUnit builds a new instance per test, so each test runs after
 * its own ResetEngine call and new SaveManager, PlayerGameplay and AdventureManager objects.
 * Further tests cover deleting a run or a slot, how time played adds up, and which save wins a
 * cloud merge.
 */
using System;
using System.IO;
using com.pelnerix.dts;
using Google.Protobuf;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        SaveManager m_saves;
        PlayerGameplay m_player;

        public SaveTests()
        {
            // The reset comes before the managers are made, so each test builds them on a freshly
            // reset engine. AdventureManager is created but not kept.
            GameHost.ResetEngine();
            m_saves = GameHost.Make<SaveManager>();
            m_player = GameHost.Make<PlayerGameplay>();
            GameHost.Make<AdventureManager>();
        }

        [Fact]
        public void GlobalAndRunSavesAreWrittenAndReadBack()
        {
            m_player.AddGems(250);
            m_player.AddCrowns(2);
            m_player.UnlockLeader(new LeaderInstance { LeaderType = 7, HeroClass = HeroClass.Archer, Level = 2, Name = "Aya" });
            m_player.AddEncounter(Encounter.EncounterType.BossFight, EnemyType.Gobelin);
            m_player.SetComposition(new CompositionInformation(new[] { HeroClass.Warrior, HeroClass.Archer, HeroClass.Healer }));
            // Gold set on the player ends up in the run save. SaveRun writes that run after
            // SaveGlobal.
            m_player.Gold = 40;
            m_saves.SaveGlobal();
            m_saves.CurrentRunSave = new RunSave { WorldIndex = 1 };
            m_saves.SaveRun();

            GlobalSave global = m_saves.LoadGlobal();
            m_saves.LoadRun();

            Assert.Equal(250, global.Gems);
            Assert.Equal(2, global.Crowns);
            Assert.Equal("Aya", global.LeadersUnlocked[0].Name);
            // A single encounter gives the enemy one kill in the collection.
            Assert.Equal(1, global.CollectionEnemies[0].KillCount);
            Assert.Equal(1, m_saves.CurrentRunSave.WorldIndex);
            Assert.Equal(40, m_saves.CurrentRunSave.Gold);
            Assert.Equal((int)EnemyType.Gobelin, m_saves.CurrentRunSave.Encounters[0].Enemies[0]);
        }

        [Fact]
        public void DeletingTheRunOrTheSlotRemovesItsFiles()
        {
            m_saves.SetCurrentSlot(2);
            m_saves.SaveGlobal();
            m_saves.CurrentRunSave = new RunSave();
            m_saves.SaveRun();
            // After writing to slot 2, exactly one slot exists.
            Assert.Equal(1, m_saves.GetSlotCount());

            m_saves.DeleteRun();
            m_saves.LoadRun();
            // Deleting the run removes only the run; the global save still loads.
            Assert.Null(m_saves.CurrentRunSave);
            Assert.NotNull(m_saves.LoadGlobal());

            m_saves.DeleteSlot();
            Assert.Equal(0, m_saves.GetSlotCount());
            // Deleting the slot also removes the current-slot key from PlayerPrefs.
            Assert.False(PlayerPrefs.HasKey(SaveManager.CurrentSlotKey));
        }

        [Fact]
        public void EachGlobalWriteAddsTheTimePlayedSinceTheLastOne()
        {
            Engine.Wait(2.5f);
            m_saves.SaveGlobal();
            Engine.Wait(1.6f);
            m_saves.SaveGlobal();
            // Waits of 2.5 s and 1.6 s add up to 4.1 s, stored as 4 whole seconds.
            Assert.Equal(4, m_saves.LoadGlobal().TimePlayed);
        }

        [Fact]
        public void CloudSaveWinsWithMoreCrownsOrALaterDate()
        {
            m_player.SetCrowns(5);
            m_saves.SaveGlobal();

            var olderWithFewer = new GlobalSave { Crowns = 3, Gems = 1, SaveDate = DateTime.Now.AddDays(-1).ToString("o") };
            m_saves.MergeCloudSave(olderWithFewer.ToByteArray());
            // A cloud save that is older and has fewer crowns loses, and the local 5 crowns stay.
            Assert.Equal(5, m_saves.LoadGlobal().Crowns);

            var newerWithFewer = new GlobalSave { Crowns = 3, Gems = 1, SaveDate = DateTime.Now.AddDays(1).ToString("o") };
            m_saves.MergeCloudSave(newerWithFewer.ToByteArray());
            // A newer cloud save wins even with fewer crowns.
            Assert.Equal(3, m_player.Crowns);

            var moreCrowns = new GlobalSave { Crowns = 9, SaveDate = DateTime.Now.AddDays(-3).ToString("o") };
            m_saves.MergeCloudSave(moreCrowns.ToByteArray());
            // A cloud save with more crowns wins even with a date three days back.
            Assert.Equal(9, m_player.Crowns);
        }
    }
}
