/*
 * Central game settings asset holding server and store URLs, feature flags, level counts and
 * chapter sizes. A level id carries its story type in blocks of GameOffset: the type is id /
 * 15000, and the remainder is a level number counted from 1. That number is split into chapters
 * using the LevelInChaps size for the type. The Flurry key and app URL getters return the Android
 * values.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class ConfigGame : ScriptableObject
{
    public bool Adminka;

    public List<string> ApprovedDivices;
    public string ApiDevices = "https://api.example/jamday/admins/ids.txt";

    // настройки проекта для интеграции с apicook
    public string ProjectName = "MIMMCH";
    public int AppVersion;
    public string AppVersionStr;

    public bool SaveDebugInfo;

    public int LevelsMainStoryCount;
    public int LevelsTreasureStoryCount;
    public int LevelsCloudStoryCount;

    public int ApiServerVersion;
    public string UpdateString;

    public string UrlForCheckConf;
    public string UrlTimeServer;
    public string SoltTimeServer;
    public string UrlForUserTops;


    public string FlurryAndroid;
    public string FlurryIos;

    public string AppUrlAndroid = "market://details?id=APP_PACKAGE_ID";
    public string AppUrlIos = "itms-apps://itunes.apple.com/app/idAPP_STORE_ID";
    public string SupportEmail = "support@studio.example";

    public string SoltPromoServer;


    //socials cfg bool
    public bool EnableVk;
    public bool EnableFb;
    public bool FbWithCanvas;
    public StoragePath PathToLevels;

    //levels specs
    /// <summary>
    /// -1 = disabled
    /// 0 = single level ai
    /// X = from this lvl ai every X levels
    /// </summary>
    public List<int> AiLevels;
    public int AiLevelsRepeatable = -1;
    public int StartAiLevelsRepeat = 11;

    public int[] LevelInChaps = new[] { 15, 15, 8};
    public List<MyLocationInfo> MarketLocations;
    public int MarketDistance = 50;

    public bool GenerateNewSeedOnLoad = true;

    public bool EnableHalloween;
    public bool EnableRecipeHelp;
    public bool EnableMultiHelp;
    public List<int> HardLevels;


    /// <summary>
    /// These are the block sizes for level ids. GameCloudOffset is twice GameOffset, so a cloud id
    /// also divides to type 2.
    /// </summary>
    public static int GameOffset = 15000;
    public static int GameCloudOffset = 30000;

    public enum TypeChapsInGame
    {
        MainStory = 0,
        TreasureChets,
        CloudChests
    }

    public bool AdminIsApproved()
    {
        // The device key comes from stored prefs, and admin mode needs both the Adminka flag and a
        // listed key.
        string divice = Eprefs.GetString(SK.UserKey, string.Empty);
        return Adminka && ApprovedDivices.Contains(divice);
    }

    public int LevelsInChap { get { return LevelInChaps[0]; } }
    public int LevelsInChapTreasure { get { return LevelInChaps[1];  } }
    public int LevelsInChapCloud { get { return LevelInChaps[2];  } }

    public int GetChapByLevelId(int level)
    {
        var levType = level / GameOffset;
        var levBase = level - levType * GameOffset;
        // For example, id 15020 has type 1 and base 20, and with 15 levels per treasure chapter
        // (20 - 1) / 15 = 1, plus 1000 gives chapter 1001. Main story chapters start at 0.
        return ((levBase - 1) / LevelInChaps[levType]) + levType * 1000;
    }


    public int GetLeveIndexInChapByLevelId(int level)
    {
        var levType = level / GameOffset;
        var levBase = level - levType * GameOffset;
        // The result is a position counted from 0, so id 20 gives (20 - 1) % 15 = 4.
        return (levBase - 1) % LevelInChaps[levType];
    }

    public int CountMainStoryChaps()
    {
        // Integer division drops a partial last chapter, so 40 levels at 15 per chapter count as 2
        // chapters.
        return LevelsMainStoryCount/LevelsInChap;
    }
    public int CountTreasChaps()
    {
        return LevelsTreasureStoryCount/LevelsInChapTreasure;
    }
    public int CountCloudChaps()
    {
        return LevelsCloudStoryCount / LevelsInChapCloud;
    }

    public bool LevelIsHard(int level)
    {
        foreach (var hardLevel in HardLevels)
        {
            if (hardLevel == level)
            {
                return true;
            }
        }
        return false;
    }

    public string GetFlurryKey()
    {
        return FlurryAndroid;
    }

    public string GetAppUrl()
    {
        return AppUrlAndroid;
    }
}
