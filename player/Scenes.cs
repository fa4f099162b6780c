using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>The scenes in build order, the prefabs that code loads by path, and what every scene holds.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            // Until the menu scene is built, the menu goes straight on to the selected level.
            SceneManager.Register(SceneNames.MainMenu.ToString(), () => SceneManager.LoadScene(SceneNames.Game.ToString()));
            SceneManager.Register(SceneNames.Game.ToString(), GameScene.Build);
            Resources.PrefabFolders["Models/"] = path => Build.Prefab(path, p => { });
        }

        /// <summary>The singletons that every scene carries; the first copy survives scene loads.</summary>
        public static GameObject Persistent()
        {
            var root = Build.Obj("Persistent");
            Build.Add<CurrencyController>(Build.Obj("CurrencyController", root.transform));
            Build.Add<SoundController>(Build.Obj("SoundController", root.transform));
            Build.Add<AchievementController>(Build.Obj("AchievementController", root.transform));
            return root;
        }

        /// <summary>The loading windows that show a scene load's progress.</summary>
        public static void LoadingWindows(Transform parent)
        {
            Build.Window<UIWindowLoadScene>(parent, WindowNames.LoadingSceneBar, 9);
        }

        /// <summary>An address on the game's server stand-in, from the shipped config's server URL.</summary>
        public static string ServerUrl(string path)
        {
            return new Uri(new Uri(ConfigManager.GetConfig().UrlForCheckConf), path).ToString();
        }
    }
}
