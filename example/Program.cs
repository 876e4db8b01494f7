// The host: plays the engine's part. It sets the persistent data folder, registers a builder for each
// scene, loads the boot scene and runs frames; lines on standard input are the player's clicks.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
            Directory.CreateDirectory(Application.persistentDataPath);
            Application.version = "1.0.4";
            Engine.SceneLoaded += name => Console.WriteLine("== scene " + name);
            Scenes.Register();
            Engine.LoadFirstScene(Scenes.Boot);
            Engine.Wait(1f);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    Clicks.Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
            }
            Application.Quit();
            return 0;
        }
    }
}
