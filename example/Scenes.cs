// The scenes that the game loads, built as the engine would load them: the boot scene here, the
// others from Scenes/<Name>.json (their root objects and only the fields that the scene holds and
// a job needs); the rest are blank placeholders.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Example
{
    public static class Scenes
    {
        public const string Boot = "Boot";

        /// <summary>The managers that the boot scene checks, each made from Resources/Managers/Name.</summary>
        public static readonly string[] Managers =
        {
            "SaveManager", "PlayerGameplay", "BackbtnManager", "MusicListManager", "CanvasLoading", "ResourcesManager",
            "InputsManager", "AchievementsManager", "AdventureManager", "RunEffectManager", "HeroInformations",
            "CompositionInformations", "LeaderInformations", "EnemyInformations", "ItemsManager", "DailyRewardManager",
            "PurchaseManager", "AdManager",
        };

        public static void Register()
        {
            Engine.RegisterScene(Boot, BuildBoot);
            foreach (string name in new[] { "MainMenu", "ChooseAdventure", "PrepareAdventure", "TeamBuilding", "TeamBuildingLeader", "TeamsShop", "MainGameplay" })
            {
                Engine.RegisterScene(name, () => UnityEngine.Object.Instantiate(Resources.LoadPrefabFile(Path.Combine(AppContext.BaseDirectory, "Scenes", name + ".json"))));
            }
        }

        static void BuildBoot()
        {
            var social = new GameObject("SocialManager").AddComponent<SocialManager>();
            var start = new GameObject("StartScene").AddComponent<StartScene>();
            start.SocialManager = social;
            start.ManagersToLoad = Managers.Select(name =>
            {
                var checker = new GameObject("Check" + name).AddComponent<ManagerChecker>();
                checker.ManagerPrefab = Resources.Load<GameObject>("Managers/" + name);
                return checker;
            }).ToList();
        }
    }
}
