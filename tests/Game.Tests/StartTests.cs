/*
 * Runs the game with GameHost.Run against a prepared save folder and a three-second wait, then
 * checks the returned log text for the start sequence's lines and the scenes it opens. An empty
 * folder must pass the cloud-save restore and land on the main menu. A run save holding one group
 * must open gameplay instead. An unparsable global save must be logged as a protobuf error without
 * stopping the menu from loading.
 */
using System.IO;
using com.pelnerix.dts;
using Google.Protobuf;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewPlayerReachesTheMenuAfterTheCloudWait()
        {
            string output = GameHost.Run(GameHost.NewSaveFolder(), "wait 3");

            Assert.Contains("StartScene Restore Cloud Save", output);
            Assert.Contains("StartScene Cloud Save finished", output);
            Assert.Contains("== scene MainMenu", output);
            // The fresh folder has no run save, so the start must not open gameplay.
            Assert.DoesNotContain("== scene MainGameplay", output);
        }

        [Fact]
        public void RunSaveWithAGroupResumesTheRun()
        {
            string folder = GameHost.NewSaveFolder();
            var run = new RunSave { WorldIndex = 0 };
            // One level-1 warrior group in world 0 is enough for the test's resume case.
            run.Groups.Add(new RunSave.Types.Group { HeroClass = (int)HeroClass.Warrior, Level = 1 });
            Directory.CreateDirectory(Path.Combine(folder, "save", "slot0"));
            // The run save goes in as raw protobuf bytes at save/slot0/runSave.dat, the place
            // where the resume check expects the game to find it.
            File.WriteAllBytes(Path.Combine(folder, "save", "slot0", "runSave.dat"), run.ToByteArray());

            string output = GameHost.Run(folder, "wait 3");

            Assert.Contains("== scene MainGameplay", output);
        }

        [Fact]
        public void CorruptGlobalSaveIsReportedAndTheMenuStillLoads()
        {
            string folder = GameHost.NewSaveFolder();
            Directory.CreateDirectory(Path.Combine(folder, "save", "slot0"));
            // These three bytes are expected to fail protobuf parsing, so the global save cannot
            // be read.
            File.WriteAllBytes(Path.Combine(folder, "save", "slot0", "globalSave.dat"), new byte[] { 0xFF, 0xFF, 0xFF });

            string output = GameHost.Run(folder, "wait 3");

            // The failure must show up as a logged error line naming the exception type, not end
            // the run.
            Assert.Contains("Error: Google.Protobuf.InvalidProtocolBufferException", output);
            Assert.Contains("== scene MainMenu", output);
        }
    }
}
