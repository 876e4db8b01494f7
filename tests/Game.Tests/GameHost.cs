using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using com.pelnerix.dts;
using Google.Protobuf;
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

        /// <summary>
        /// The host's boot and scenes, run in this process on a fresh engine, up to the menu (from the
        /// given global save, if any).
        /// </summary>
        public static void StartGame(GlobalSave save)
        {
            Boot(() => UnityEngine.Object.FindObjectOfType<MainMenuScene>() != null, folder =>
            {
                if (save != null)
                {
                    File.WriteAllBytes(Path.Combine(folder, "save", "slot0", "globalSave.dat"), save.ToByteArray());
                }
            });
            Engine.Frame();
        }

        /// <summary>The host's boot and scenes, run in this process on a fresh engine, resuming the run.</summary>
        public static void StartRun(RunSave run)
        {
            Boot(() => MainGameplayUI.Instance != null && MainGameplayUI.Instance.ButtonGo.activeSelf,
                folder => File.WriteAllBytes(Path.Combine(folder, "save", "slot0", "runSave.dat"), run.ToByteArray()));
        }

        public static GlobalSave GlobalOf(string folder)
        {
            return GlobalSave.Parser.ParseFrom(File.ReadAllBytes(Path.Combine(folder, "save", "slot0", "globalSave.dat")));
        }

        /// <summary>The run save of the folder; null when there is none.</summary>
        public static RunSave RunOf(string folder)
        {
            string file = Path.Combine(folder, "save", "slot0", "runSave.dat");
            return File.Exists(file) ? RunSave.Parser.ParseFrom(File.ReadAllBytes(file)) : null;
        }

        /// <summary>Where the case shows on the screen, in pixels: the camera's ScreenToWorldPoint undone.</summary>
        public static Vector2 OnScreen(BoardCase boardCase)
        {
            Camera camera = Camera.main;
            float unitsPerPixel = 2f * camera.orthographicSize / Screen.height;
            Vector3 offset = boardCase.transform.position - camera.transform.position;
            return new Vector2(Screen.height * camera.aspect / 2f + offset.x / unitsPerPixel, Screen.height / 2f + offset.y / unitsPerPixel);
        }

        public static string Pointer(string action, Vector2 point)
        {
            return FormattableString.Invariant($"call Input.{action} {point.x} {point.y}");
        }

        /// <summary>Presses the case, drags one case away in that direction, and lets go.</summary>
        public static void Swipe(BoardCase from, int dx, int dy)
        {
            Vector2 start = OnScreen(from);
            Example.Clicks.Run(Pointer("PressPointer", start));
            Engine.Wait(0.1f);
            Example.Clicks.Run(Pointer("PressPointer", start + new Vector2(dx, dy) * 200f));
            Engine.Wait(0.1f);
            Example.Clicks.Run("call Input.ReleasePointer");
            Engine.Wait(0.1f);
        }

        public static void Tap(HeroGroupView group)
        {
            Example.Clicks.Run(Pointer("Tap", OnScreen(group.GetCase())));
            Engine.Wait(0.1f);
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
