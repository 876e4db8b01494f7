using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using com.pelnerix.dts;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs the game: out of process through the host, as a player starts it, or in this process on
    /// a fresh engine with the given objects.
    /// </summary>
    public static class GameHost
    {
        public static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Starts the host on the save folder, types the clicks, and returns what it printed.</summary>
        public static string Run(string saveFolder, params string[] clicks)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add(saveFolder);
            using (Process process = Process.Start(start))
            {
                foreach (string click in clicks)
                {
                    process.StandardInput.WriteLine(click);
                }
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000), "the game did not stop");
                return output + error.Result;
            }
        }

        /// <summary>A fresh engine in this process, saving in a new folder.</summary>
        public static void ResetEngine()
        {
            Engine.Reset();
            Application.persistentDataPath = NewSaveFolder();
        }

        /// <summary>
        /// The host's boot scene run in this process on a fresh engine, as a new process starts it,
        /// once the saves are written into the new save folder; returns when the condition holds.
        /// </summary>
        public static void Boot(Func<bool> until, Action<string> writeSaves = null)
        {
            ResetEngine();
            // A new process starts with the statics that outlive a scene at their first values.
            typeof(StartScene).GetField("s_alreadyLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            VersionUpdate.Instance = null;
            UIManager.Instance = null;
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "save", "slot0"));
            writeSaves?.Invoke(Application.persistentDataPath);
            Application.version = "1.0.4";
            Example.Scenes.Register();
            Engine.LoadFirstScene(Example.Scenes.Boot);
            Assert.True(Engine.WaitFor(until, 10f));
        }

        /// <summary>A run of the first world on the map of that seed: three heroes per class.</summary>
        public static RunSave Team(int seed, int level, params HeroClass[] classes)
        {
            var run = new RunSave { RunSeed = seed, WorldDifficulty = 1, ItemsPowerPool = 1 };
            foreach (HeroClass heroClass in classes)
            {
                run.Groups.Add(new RunSave.Types.Group { HeroClass = (int)heroClass, Level = level });
                for (int i = 0; i < 3; i++)
                {
                    run.Heroes.Add(new RunSave.Types.Hero { ClassType = (int)heroClass });
                }
            }
            return run;
        }

        public static T Make<T>() where T : Component
        {
            T component = null;
            Engine.Build(() => component = new GameObject(typeof(T).Name).AddComponent<T>());
            return component;
        }
    }
}
