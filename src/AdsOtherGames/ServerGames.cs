/*
 * Keeps a list of promoted games read from JSON and caches their badge and popup images as PNG
 * files under the persistent data folder. Each image file is named by the MD5 of its URL.
 * LoadFromString deserializes into _games, downloads each missing image in turn, and then raises
 * OnDataDownloaded. GetCurGame and GetNextGame read _games and the cached images, and rotate
 * through the games using a counter kept in PlayerPrefs. Awake has to run before any of this,
 * because it sets _saveDirPath, which every file path is built from.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using SelriRex;
using JetBrains.Annotations;

namespace AdsOtherGames
{
    public class ServerGames : MonoBehaviour
    {

        private const string PathToSaveData = @"/gamestoad";
        private const string JSONFileName = "jsdatafromserver";

        private const string InPrefsTimeLastCheck = "ATLCS";
        /// <summary>
        /// PlayerPrefs key for a counter that only grows. It is reduced modulo the game count when
        /// read, so it never has to wrap.
        /// </summary>
        private const string InPrefsLastGameUse = "LAGUADS";

        private string _saveDirPath;
        private GamesOnServer _games;

        public bool AutoRecheck = true;
        public int TimeBetweenRecheck = 3600;

        public delegate void DataDownloaded();
        public event DataDownloaded OnDataDownloaded;


        /// <summary>
        /// Advances the stored counter and returns the game at the new position. For example, with
        /// a counter of 4 and 3 games, the stored counter becomes 5 and game index 2 is returned.
        /// </summary>
        public LocalGame GetNextGame()
        {
            var curGameInt = PlayerPrefs.GetInt(InPrefsLastGameUse);
            PlayerPrefs.SetInt(InPrefsLastGameUse, curGameInt + 1);
            return GetCurGame();
        }

        public LocalGame GetCurGame()
        {
            var localgame = new LocalGame() {LinkUrl = string.Empty};

            var curGameInt = PlayerPrefs.GetInt(InPrefsLastGameUse);
            // _games stays null until LoadFromString succeeds, so callers get null rather than an
            // empty LocalGame.
            if (_games == null)
            {
                return null;
            }
            // An empty Games array makes this modulo throw DivideByZeroException.
            curGameInt = curGameInt % _games.Games.Length;

            localgame.GameName = _games.Games[curGameInt].GameName;
            localgame.LinkUrl = _games.Games[curGameInt].AndroidLink;
            // LoadFromDisk returns null for an image that is not cached yet and starts its
            // download, so the texture appears on a later call.
            localgame.Bage = LoadFromDisk(_games.Games[curGameInt].AndoridUrlBageImage);
            localgame.PopUp = LoadFromDisk(_games.Games[curGameInt].AndroidUrlPopupImage);
            return localgame;



        }

        public void ManualCallServer()
        {

        }
     
        void Awake()
        {
         
            // Every cache path in this class is built from this value, so Awake must finish before
            // any load or download starts.
            _saveDirPath = Application.persistentDataPath + PathToSaveData;
            if (!Directory.Exists(_saveDirPath))
            {
                Directory.CreateDirectory(_saveDirPath);
            }
        }


        void Start()
        {
            if (!AutoRecheck)
            {
                return;
            }
        }

        void SaveJsonToDisk()
        {
            var seriializeForSaveToDisk = SerializeProxy.SerializeObject(_games);

            // Same location as _saveDirPath plus JSONFileName, written out as a literal. Keep the
            // two in step if the constants change.
            var pathToSave = Application.persistentDataPath + @"/gamestoad/jsdatafromserver";
            File.WriteAllText(pathToSave, seriializeForSaveToDisk);
        }

        void LoadJsonFromDisk()
        {
            var pathFromLoad = Application.persistentDataPath + @"/gamestoad/jsdatafromserver";
            var fromDisk = File.ReadAllText(pathFromLoad);
            Debug.Log("Load from disk");
            // Run as a coroutine so the image downloads inside it can be awaited.
            StartCoroutine(LoadFromString(fromDisk));


        }

        IEnumerator LoadFromString(string s)
        {
            // _games is replaced before the images arrive, so GetCurGame can serve entries whose
            // textures are still null.
            _games = SerializeProxy.DeserializeObject<GamesOnServer>(s);
            if (_games == null)
            {
                Debug.LogError("desialize error ");
                yield break;
            }

            foreach (var gameOnServer in _games.Games)
            {
                var bageUrl = gameOnServer.AndoridUrlBageImage;
                var popupUrl = gameOnServer.AndroidUrlPopupImage;

                if (!string.IsNullOrEmpty(bageUrl))
                {
                    // Yielding on the nested coroutine waits for each download to finish, so
                    // images are fetched one at a time.
                    yield return StartCoroutine(DownloadAndSave(bageUrl));
                }

                if (!string.IsNullOrEmpty(popupUrl))
                {
                    yield return StartCoroutine(DownloadAndSave(popupUrl));
                    
                }

            }

            // Raised after every image has been attempted, including ones whose download logged an
            // error.
            if (OnDataDownloaded != null)
            {
                OnDataDownloaded();
            }
        }



        double GetCurTime()
        {
            // Seconds since the Unix epoch, in UTC.
            DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            return (System.DateTime.UtcNow - epochStart).TotalSeconds;
        }


        IEnumerator DownloadAndSave(string url)
        {
            
            // Hashing the URL gives each image a stable file name. LoadFromDisk uses the same hash
            // to find it again.
            var fileName = Crypto.Md5Sum(url);
            
            var filePath = string.Format("{0}/{1}", _saveDirPath, fileName);

            // An image that is already cached is never fetched again, even if the content behind
            // the same URL changes.
            if (File.Exists(filePath))
            {
                yield break;    
            }

            var loadpic = new WWW(url);


            yield return loadpic;

            if (loadpic.error != null)
            {
                Debug.LogWarning("Error on load pic " + loadpic.error);
                Debug.LogWarning("On URL " + url);
                yield break;
            }
            
            // The image is re-encoded as PNG whatever format the server sent.
            var imagebytes = loadpic.texture.EncodeToPNG();

            File.WriteAllBytes(filePath, imagebytes);
        }

        /// <summary>
        /// Returns null for a null URL, or when the file is not cached yet, in which case a
        /// download is started. An empty string is not filtered here.
        /// </summary>
        public Texture2D LoadFromDisk(string url)
        {
            if (url == null)
                return null;

            var filePath = string.Format("{0}/{1}", _saveDirPath, Crypto.Md5Sum(url));

            if (!File.Exists(filePath))
            {
                StartCoroutine(DownloadAndSave(url));
                return null;
            }

            var byteFromDirectory = File.ReadAllBytes(filePath);
            // Created at size 0×0 because LoadImage resizes the texture to the decoded image.
            var texture = new Texture2D(0, 0);
            texture.LoadImage(byteFromDirectory);
            return texture;
        }
    }

    [Serializable]
    public class GamesOnServer
    {
        public GameOnServer[] Games;

    }


    [Serializable]
    public class GameOnServer
    {
        public string GameName;

        /// <summary>
        /// ServerGames reads only the Android link and the two Android image URLs. The image URLs
        /// also serve as cache keys through their MD5.
        /// </summary>
        public string AndoridUrlBageImage;
        public string AndroidUrlPopupImage;
        public string AndroidLink;

        public string IOsLink;
        public string IOsUrlBageImage;
        public string IOsUrlPopupImage;
    }

    /// <summary>
    /// The resolved entry handed to callers, with textures already loaded from the cache.
    /// </summary>
    [Serializable]
    public class LocalGame
    {
        public string GameName;
        public Texture Bage;
        public Texture PopUp;
        public string LinkUrl;
    }
}
