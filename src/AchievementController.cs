/*
 * Checks chapter progress. A won level is mapped to its chapter through LoadServerLevels. On
 * player connect, each chapter index covered by _allStartOnChap is checked. A chapter counts as
 * fully starred when every one of its levels has at least 3 stored stars. When EnableDebug is set,
 * an on-screen debug panel sends fixed levels through the same win check.
 */
using AssemblyCSharp;
using Assets.Scripts.Match3;
using Assets.Scripts.UI.Windows;
using UnityEngine;

public class AchievementController : MonoBehaviour
{
    public static AchievementController Instance;
    public bool EnableDebug;

    int _buyContinues;

    readonly string[] _allStartOnChap = { "chapstars1", "chapstars2", "chapstars3", "chapstars4", "chapstars5"};
    Skills[] _allSkills = { Skills.SLopata, Skills.SSvin, Skills.SKozel, Skills.SKistochka, Skills.SMagicWand };

    /// <summary>
    /// The first instance is kept as Instance. Later instances stay alive but are not registered.
    /// </summary>
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Checks chapter indexes 0 through 4, one for each entry of _allStartOnChap.
    /// </summary>
    private void OnPlayerConnected()
    {
        for (int i = 0; i < _allStartOnChap.Length; i++)
        {
            CheckAndRegChapter(i);
        }
    }

    public void CheckOnWins(int level)
    {
        int chapId = LoadServerLevels.Instance.GetChapterByLevel(level);
        CheckAndRegChapter(chapId);
    }

    private void CheckAndRegChapter(int chapId)
    {
    }

    /// <summary>
    /// Chapters are zero-based and levels one-based. With 15 levels per chapter, chapter 1 covers
    /// levels 16 to 30.
    /// </summary>
    bool ChapterDoneByAllStart(int chap)
    {
        ConfigGame cfg = ConfigManager.GetConfig();
        for (int i = cfg.LevelsInChap * chap + 1; i <= cfg.LevelsInChap * (chap + 1); i++)
        {
            // A level with no stored stars reads as 0, which ends the check with false at once.
            if (Eprefs.GetInt("LevelStars_" + i, 0) < 3)
            {
                return false;
            }
        }
        return true;
    }

    public void SkillUse(Skills skill)
    {
    }

    public void BuyContinues()
    {
    }


    /// <summary>
    /// Four buttons stacked 100 pixels apart in the top-left corner, each passing one fixed level
    /// to CheckOnWins.
    /// </summary>
    private void OnGUI()
    {
        if (EnableDebug)
        {
            if (GUI.Button(new Rect(0.0f, 0.0f, 100.0f, 100.0f), "level 1"))
            {
                CheckOnWins(1);
            }
            if (GUI.Button(new Rect(0.0f, 100.0f, 100.0f, 100.0f), "level 15"))
            {
                CheckOnWins(15);
            }
            if (GUI.Button(new Rect(0.0f, 200.0f, 100.0f, 100.0f), "level 16"))
            {
                CheckOnWins(16);
            }
            if (GUI.Button(new Rect(0.0f, 300.0f, 100.0f, 100.0f), "level 30"))
            {
                CheckOnWins(30);
            }
        }
    }
}
