/*
 * Fills a grid with one load button per level or session file. There are three sources: the *.txt
 * files in the Sessions folder under persistentDataPath, those in the Levels folder, or the
 * ResourcesLevel names from the inspector. Each source has its own parameterless Messenger event.
 * Every button gets the file path and a flag saying whether it came from resources.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
using System.IO;

namespace Assets.Scripts.Match3.UI.Admin
{
    [ExecuteInEditMode]
    public class UISessionsFilesToScroll : UIGridBase
    {
        public GameObject LoacalSessionButtonPref;
        public bool Extract;

        public List<string> ResourcesLevel;

        private void Awake()
        {
            // The component also runs in edit mode, so this guard makes sure listeners are
            // registered only in play mode. OnDestroy uses the same guard so that removals match
            // additions.
            if (!Application.isPlaying)
                return;
            
            Messenger.AddListener(GameEvents.LoadLocalSessions.ToString(), LoadLocalSession);
            Messenger.AddListener(GameEvents.LoadLocalLevels.ToString(), LoadLocalLevel);
            Messenger.AddListener(GameEvents.LoadLocalInGameLevels.ToString(), LoadLocalInGameLevels);
        }

        private void OnDestroy()
        {
            if (!Application.isPlaying)
                return;
            
            Messenger.RemoveListener(GameEvents.LoadLocalSessions.ToString(), LoadLocalSession);
            Messenger.RemoveListener(GameEvents.LoadLocalLevels.ToString(), LoadLocalLevel);
            Messenger.RemoveListener(GameEvents.LoadLocalInGameLevels.ToString(), LoadLocalInGameLevels);
        }

        private void LoadLocalInGameLevels()
        {
            string[] files = ResourcesLevel.ToArray();
            // Names from ResourcesLevel are passed as they are, with fromRes true, and no file
            // system lookup is done.
            CreateGridButtons(files, true);
        }

        private void LoadLocalSession()
        {
            Load(Path.Combine(Application.persistentDataPath, StoragePath.Sessions.ToString()));
        }

        private void LoadLocalLevel()
        {
            Load(Path.Combine(Application.persistentDataPath, StoragePath.Levels.ToString()));
        }

        private void Load(string dirPath)
        {
            // Directory.GetFiles throws if the folder does not exist. An empty folder just gives
            // an empty grid.
            string[] files = Directory.GetFiles(dirPath, "*.txt");
            CreateGridButtons(files);
        }

        private void CreateGridButtons(string[] files, bool fromRes = false)
        {
            // The grid is cleared before the loop, so each call replaces the previous list instead
            // of appending to it.
            DelAllElementsInGrid();

            foreach (string f in files)
            {
                GameObject go = TormenexStatic.InstantiateInParent(LoacalSessionButtonPref, Grid.transform);
                UIButtonLoadLocalSession d = go.GetComponent<UIButtonLoadLocalSession>();
                if (d == null)
                {
                    Debug.LogError("Not found component");
                }
                else
                {
                    d.Setup(f, fromRes);
                }
            }

            Reposition();
        }
    }
}
