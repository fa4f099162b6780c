/*
 * Holds per-level chapter settings as a Unity asset, where each LevelChap pairs a level number
 * with a list of LevelSelect variants. GetMenuConfByLvl scans Levels in order and returns the
 * first entry with that level number, or null if none matches. A variant's name is the level
 * number, with "_" and SecondId added when SecondId is nonzero.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3.Editor;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class ChapterConfigs : ScriptableObject
    {
        public LevelChap[] Levels;

        public LevelChap GetMenuConfByLvl(int lvl)
        {
            foreach (var levelChap in Levels)
            {
                if (levelChap.Level == lvl)
                {
                    return levelChap;
                }
            }
            return null;
        }
    }

    [System.Serializable]
    public class LevelChap
    {
        public int Level;
        public List<LevelSelect> Selection;

        public override string ToString()
        {
            return "Level " + Level;
        }

        public string GetNameSelLevel(LevelSelect sel)
        {
            return sel.SecondId == 0 ? Level.ToString() : Level + "_" + sel.SecondId;
        }

        public string GetNameSelLevelWithZero(LevelSelect sel)
        {
            // Pads the level number to four digits, so level 7 with SecondId 2 gives "0007_2" and
            // with SecondId 0 gives "0007".
            return sel.SecondId == 0 ? Level.ToString("0000") : Level.ToString("0000") + "_" + sel.SecondId;
        }
    }

    [System.Serializable]
    public class LevelSelect
    {
        public int LoosesInRow;
        public int AbGroup;
        public int SecondId;
        public LevelSettingLight Levelset;
    }
}
