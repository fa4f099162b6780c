using System.IO;
using Assets.Scripts.Match3.SerializeJSON;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Source of levels and chapter configs. A level is a session saved as JSON text under the
    /// config's PathToLevels in Resources, named by its id ("12", or "12_3" for a variation); a
    /// chapter's ChapterConfigs lies under ChapSco by chapter id.
    /// </summary>
    public class LoadServerLevels
    {
        private static LoadServerLevels _instance;
        public static LoadServerLevels Instance
        {
            get { return _instance ?? (_instance = new LoadServerLevels()); }
        }

        /// <summary>The level stored as LevelSelectToLoad (level 1 when none is).</summary>
        public SessionStackTrace LoadLevelDataBySelect()
        {
            int level = Eprefs.GetInt("LevelSelectToLoad", 1);
            return LoadLevelDataById(level == 0 ? 1 : level);
        }

        /// <summary>The level's first variation in its chapter config, or the level by its id.</summary>
        public SessionStackTrace LoadLevelDataById(int level)
        {
            var menu = LoadMenuLevel(level);
            if (menu == null || menu.Selection == null || menu.Selection.Count == 0)
                return LoadLevelByName(level.ToString());
            return LoadLevelByName(menu.GetNameSelLevel(menu.Selection[0]));
        }

        /// <summary>A level to play: with GenerateNewSeedOnLoad in the config it gets a new random seed,
        /// otherwise it replays the seed it was saved with.</summary>
        public SessionStackTrace LoadLevelByName(string levelName)
        {
            return ForPlay(LoadSessinFromResources(ConfigManager.GetConfig().PathToLevels + "/" + levelName));
        }

        public SessionStackTrace LoadLevelByPath(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("No level file " + path);
                return null;
            }
            return ForPlay(JSONController.DeSerializeSession(File.ReadAllText(path)));
        }

        private static SessionStackTrace ForPlay(SessionStackTrace session)
        {
            if (session != null && ConfigManager.GetConfig().GenerateNewSeedOnLoad) session.NewSeed();
            return session;
        }

        public static SessionStackTrace LoadSessinFromResources(string path)
        {
            var asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogError("No level " + path);
                return null;
            }
            return JSONController.DeSerializeSession(asset.text);
        }

        /// <summary>Writes the level as a session file under the saved levels' folder.</summary>
        public static void SaveCurrentLevel(string levelName, LevelSettings levelSettings)
        {
            var dir = Path.Combine(Application.persistentDataPath, StoragePath.Levels.ToString());
            Directory.CreateDirectory(dir);
            var session = SessionHelper.CreateSessionFromLevelSettings(levelSettings);
            File.WriteAllText(Path.Combine(dir, levelName), JSONController.SerializeSession(session));
        }

        public static ChapterConfigs LoadChapConfByChapId(int chapId)
        {
            return Resources.Load<ChapterConfigs>(StoragePath.ChapSco + "/" + chapId);
        }

        public ChapterConfigs LoadChapConfByLevelId(int level)
        {
            return LoadChapConfByChapId(GetChapterByLevel(level));
        }

        public LevelChap LoadMenuLevel(int level)
        {
            var chapter = LoadChapConfByLevelId(level);
            return chapter == null ? null : chapter.GetMenuConfByLvl(level);
        }

        public int GetChapterByLevel(int level)
        {
            return ConfigManager.GetConfig().GetChapByLevelId(level);
        }

        public int CountChapsInGame()
        {
            return ConfigManager.GetConfig().CountMainStoryChaps();
        }
    }
}
