using System;
using System.Diagnostics;
using System.IO;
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

        public static T Make<T>() where T : Component
        {
            T component = null;
            Engine.Build(() => component = new GameObject(typeof(T).Name).AddComponent<T>());
            return component;
        }
    }
}
