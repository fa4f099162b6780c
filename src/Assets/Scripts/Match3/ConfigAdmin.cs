/*
 * Stores settings for an editor admin tool as a ScriptableObject asset. These include the level
 * count, unlock lists and orders for busters and skills, text assets with level data, AI level
 * mappings, an export file name, check flags and the chapters to export. It holds data only, and
 * no logic runs here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class ConfigAdmin : ScriptableObject
    {
        public int CountLevels;

        public List<int> BustersUnlock;
        public List<Busters> BustersOrder;
        public List<int> SkillsUnlock;
        public List<Skills> SkillsOrder;

        public List<AdminLevelsVersions> RemoteLevels;
        public string PathToStoreServerLevels;
        public TextAsset StarsFromJSON;
        public TextAsset LevelSettings;
		public TextAsset GPSCoordinates;
        public List<TextAsset> LevelRealSort;
        public List<TextAsset> LevelOldSort;

        public int[] NumLvlAi;
        public Characters3D[] CharLvlAi;

        public int[] NumLevel;
        public int[] NumNewTurns;
        public int[] ManulLevels;
        /// <summary>
        /// This is only the serialized default, and a value saved in the asset overrides it.
        /// </summary>
        public string FileExportCSV = "SomeFileName.csv";

        //flags for editor window
        public bool CheckFirstGems;
        public bool CheckBusters;
        public bool CheckSkills;
        public bool CheckWolfsOnBoard;
        public bool CheckGemOnNothing;
        public bool CheckAiCharacters;
        public bool CheckRecipeVsBoard;
        public bool CheckButterfly;
        public bool CheckTasks;
        public bool WriteChanges;
        public ChapterConfigs[] ChapsToExport;
        public bool GenerateScreenshots;
    }
}
