using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>The scenes in build order, the prefabs that code loads by path, and what every scene holds.</summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(SceneNames.MainMenu.ToString(), MenuScene.Build);
            SceneManager.Register(SceneNames.Game.ToString(), GameScene.Build);
            MenuScene.RegisterPrefabs();
            TutorialPrefabs.Register();
        }

        /// <summary>The UI root as NGUI's root scales it (the screen's height is two world units), with
        /// the camera that takes the touches and the window manager.</summary>
        public static GameObject UiRoot()
        {
            var ui = Build.Obj("UI Root");
            ui.transform.localScale = Vector3.one * (2f / Screen.height);
            var camera = Build.Obj("Camera", ui.transform);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>().orthographicSize = 1f;
            camera.AddComponent<UICamera>();
            Build.Add<WindowManager>(Build.Obj("WindowManager", ui.transform));
            return ui;
        }

        /// <summary>The singletons that every scene carries; the first copy survives scene loads, and
        /// a later scene keeps it instead of building another.</summary>
        public static GameObject Persistent()
        {
            var kept = Engine.RootObjects().FirstOrDefault(r => r.name == "Persistent");
            if (kept != null) return kept;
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
