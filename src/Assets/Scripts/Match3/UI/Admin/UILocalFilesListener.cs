using System.IO;
using Assets.Scripts.Match3.SerializeJSON;
using UnityEngine;

namespace Assets.Scripts.Match3.UI.Admin
{
    /// <summary>
    /// The editor's local files. SaveLocalLevel and SaveLocalSession write the current level or
    /// session as "name.txt" under persistentDataPath (Levels/ and Sessions/, the folders that
    /// UISessionsFilesToScroll lists); LoadLevelByPath loads a listed file (or a Resources level)
    /// into the game.
    /// </summary>
    public class UILocalFilesListener : MonoBehaviour
    {
        private void Awake()
        {
            Messenger.AddListener<string>(GameEvents.SaveLocalLevel.ToString(), SaveLocalLevel);
            Messenger.AddListener<string>(GameEvents.SaveLocalSession.ToString(), SaveLocalSession);
            Messenger.AddListener<string, bool>(GameEvents.LoadLevelByPath.ToString(), LoadLevelByPath);
        }

        private void OnDestroy()
        {
            Messenger.RemoveListener<string>(GameEvents.SaveLocalLevel.ToString(), SaveLocalLevel);
            Messenger.RemoveListener<string>(GameEvents.SaveLocalSession.ToString(), SaveLocalSession);
            Messenger.RemoveListener<string, bool>(GameEvents.LoadLevelByPath.ToString(), LoadLevelByPath);
        }

        private void SaveLocalLevel(string fname)
        {
            var gc = GameLoader.Instance.CurGC;
            // In edit mode the painted board is the level; it is written to the settings first.
            if (gc.InEditMode)
                gc.CurrentBoardToLevelSettings();
            LoadServerLevels.SaveCurrentLevel(fname + ".txt", gc.CurLevelSettings);
            Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 0, "Level saved " + fname);
        }

        private void SaveLocalSession(string fname)
        {
            var dir = Path.Combine(Application.persistentDataPath, StoragePath.Sessions.ToString());
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, fname + ".txt"), JSONController.SerializeSession(GameLoader.Instance.CurGC.Session));
            Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 0, "Session saved " + fname);
        }

        private void LoadLevelByPath(string path, bool fromRes)
        {
            var session = fromRes ? LoadServerLevels.LoadSessinFromResources(path) : LoadServerLevels.Instance.LoadLevelByPath(path);
            GameLoader.Instance.LoadLevel(session);
        }
    }
}
