/*
 * Runs a one-time migration of stored level progress when the saved updater version is below 1,
 * then records CurVersionUpdater. Update1 reads a map from old level numbers to new ids from the
 * config's UpdateString. It copies each reached level's high score and stars to that level's new
 * id and sets LevelMaxReached to the new id of the old maximum.
 */
using System.Collections.Generic;
using SelriRex;
using UnityEngine;

public class UpdateManager : MonoBehaviour
{
    public int CurVersionUpdater = 1;

    private void Awake()
    {
       var curV = Eprefs.GetInt(SK.CurVersionUpdate, -1);
        if (curV < 1)
        {
            Update1();
        }
        Eprefs.SetInt(SK.CurVersionUpdate, CurVersionUpdater);
    }

    private void Update1()
    {
        var dd = SerializeProxy.DeserializeObject<Dictionary<int, int>>(ConfigManager.GetConfig().UpdateString);
        var tL = new List<LevelData>();
        var maxId = 1;
        foreach (var ks in dd)
        {
           
            // The loop stops at the first key beyond the old maximum, so the map must enumerate
            // its keys in ascending order; if no key equals the old maximum, maxId stays 1.
            if (ks.Key > Eprefs.GetInt("LevelMaxReached", 0))
            {
                break;
            }
            if (ks.Key == Eprefs.GetInt("LevelMaxReached", 0))
            {
                maxId = ks.Value;
            }
            var ld = new LevelData {
                NewId = ks.Value,
                Score = Eprefs.GetInt("LevelHightScore_" + ks.Key, 0),
                Star = Eprefs.GetInt("LevelStars_" + ks.Key, 0) };
            tL.Add(ld);
        }
        Eprefs.SetInt("LevelMaxReached", maxId);
        foreach (var ld in tL)
        {
            Eprefs.SetInt("LevelHightScore_" + ld.NewId, ld.Score);
            Eprefs.SetInt("LevelStars_" + ld.NewId, ld.Star);
        }


    }

    private class LevelData
    {
        public int NewId;
        public int Score;
        public int Star;
    }
}
