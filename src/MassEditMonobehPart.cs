/*
 * Exports level settings to a semicolon-separated file and can screenshot each level. StartLogc
 * stores the config and starts ConverToCsv. That coroutine walks the chapter groups and runs
 * ChapterToCsv for each chapter; every selection adds one row to _output. The file is written
 * once, after all chapters, so a coroutine stopped early saves nothing.
 */
using System.Collections;
using System.IO;
using Assets.Scripts.Match3;
using UnityEngine;

public class MassEditMonobehPart : MonoBehaviour
{
    private ConfigAdmin _currentConfig;
    private string _output;

    public void StartLogc(ConfigAdmin c)
    {
        _currentConfig = c;
        Debug.Log("Start " + gameObject.name);

        StartCoroutine(ConverToCsv());
    }


    IEnumerator ConverToCsv()
    {
        _output = "lvl;id;loose;turns;s1;s2;s3;abgroup\n";
        // Both the CSV path and screenshot paths are made by plain concatenation, so this
        // directory needs a trailing separator.
        string outputDir = _currentConfig.PathToStoreServerLevels;
        if (!Directory.Exists(outputDir))
        {
            Debug.LogWarning("not found dir " + outputDir);
            Directory.CreateDirectory(outputDir);
        }
        ConfigGame gc = ConfigManager.GetConfig();

        // Chapter IDs: main story from 0, the CountTreasChaps group from 1000 and the
        // CountCloudChaps group from 2000; the second treasure chapter is 1001.
        for (int idc = 0; idc < gc.CountMainStoryChaps(); idc++)
        {
            ChapterConfigs chapConf = LoadServerLevels.LoadChapConfByChapId(idc);
            // Yielding the nested enumerator makes Unity run ChapterToCsv to its end before the
            // next chapter starts.
            yield return ChapterToCsv(chapConf, outputDir);
        }
        
        for (int idc = 0; idc < gc.CountTreasChaps(); idc++)
        {
            ChapterConfigs chapConf = LoadServerLevels.LoadChapConfByChapId(idc + 1000);
            yield return ChapterToCsv(chapConf, outputDir);
        }

        for (int idc = 0; idc < gc.CountCloudChaps(); idc++)
        {
            ChapterConfigs chapConf = LoadServerLevels.LoadChapConfByChapId(idc + 2000);
            yield return ChapterToCsv(chapConf, outputDir);
        }

        
        string filepath = outputDir + _currentConfig.FileExportCSV;

        StreamWriter csvFile = File.CreateText(filepath);
        csvFile.WriteLine(_output);
        csvFile.Close();
        Debug.Log("Save at path " + filepath);
    }

    IEnumerator ChapterToCsv(ChapterConfigs chapConf, string pathToSreenShots)
    {
        foreach (LevelChap cLevelChap in chapConf.Levels)
        foreach (var cLevelSelection in cLevelChap.Selection)
        {
            var levelResourceName = cLevelChap.GetNameSelLevel(cLevelSelection);

            SessionStackTrace s = LoadServerLevels.LoadSessinFromResources(StoragePath.LevelsBase + "/" + levelResourceName);
            var ls = s.LvlSettings;
            // Columns follow the header: level, SecondId, LoosesInRow, TurnToLoose, three star
            // thresholds and AbGroup; a level with fewer than three thresholds throws
            // IndexOutOfRangeException.
            string os = string.Format("{0};{1};{2};{3};{4};{5};{6};{7}\n", 
                cLevelChap.Level, cLevelSelection.SecondId, cLevelSelection.LoosesInRow, ls.TurnToLoose,
                ls.ScoreCountToStars[0], ls.ScoreCountToStars[1], ls.ScoreCountToStars[2], cLevelSelection.AbGroup);
            
            // Loads the level, closes the recipe window and sets the game state, waiting frames
            // between steps so each change is drawn before the capture.
            if (_currentConfig.GenerateScreenshots)
            {
                GameLoader.Instance.LoadLevel(s, false);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                WindowManager.instance.CloseWindow(WindowNames.RecipeCheck);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                GameLoader.Instance.CurGC.CurGameState = GameState.InSkillAnimation;
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
                Application.CaptureScreenshot(pathToSreenShots + cLevelChap.GetNameSelLevelWithZero(cLevelSelection) + ".png");
                yield return new WaitForSeconds(0.2f);
            }

            _output += os;
            Debug.Log(os);
            yield return new WaitForEndOfFrame();
        }
    }
}
