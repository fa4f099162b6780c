/*
 * Gets a signed wheel-of-fortune table from a server at most once per recheck interval, and
 * otherwise reads the last accepted copy from disk. Both sources go through LoadFromString, which
 * Base64-decodes the text, deserializes it, and accepts the table only if its hash and chance sums
 * check out. An accepted table becomes the value GetCurrentWheel returns and is announced through
 * OnDataDownloaded. Only a table from the server is written back to disk and refreshes the
 * last-check time.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using SelriRex;
using UnityEngine;

namespace Assets.Scipts.SelriRex.UI
{
    /// <summary>
    /// Hash signs the items; ToString covers only WheelItems, so Hash itself never enters the
    /// signed text.
    /// </summary>
    [Serializable]
    public class WheelTable
    {
        public WheelItem[] WheelItems;
        public string Hash;

        public override string ToString()
        {
            return WheelItems.ArrayToString();
        }
    }

    [Serializable]
    public class WheelItem
    {
        public WheelType Type;
        public int[] Chance;
        public RewardItem[] Items;

        /// <summary>
        /// This text is part of the signed string built in GenSign, so changing its format breaks
        /// every stored and served hash.
        /// </summary>
        public override string ToString()
        {
            return Type + Chance.ArrayToString() + Items.ArrayToString();
        }
    }

    public class WheelLoader : MonoBehaviour
    {
        private const string PathToSaveData = "/gamestoad";
        public string SoltServer;
        public delegate void DataDownloaded(WheelTable wt);
        public event DataDownloaded OnDataDownloaded;
        public string UrlForCheck = string.Empty;
        /// <summary>
        /// Minimum gap between server checks, compared against TormenexStatic.GetCurTime, so it
        /// uses that method's units.
        /// </summary>
        public int TimeBetweenRecheck = 3600;
        private const string JSONFileName = "wf";
        private const string InPrefsTimeLastCheck = "WFLTC";
        private string _saveDirPath;
        private WheelTable _curWheel;

        public WheelTable GetCurrentWheel()
        {
            return _curWheel;
        }

        private void Awake()
        {
            _saveDirPath = Application.persistentDataPath + PathToSaveData;
            if (!Directory.Exists(_saveDirPath))
            {
                Directory.CreateDirectory(_saveDirPath);
            }
        }

        void Start()
        {
            // A missing stored time reads as 0, so on the first run the server is queried whenever
            // the current time exceeds TimeBetweenRecheck.
            if (PlayerPrefs.GetInt(InPrefsTimeLastCheck) + TimeBetweenRecheck < TormenexStatic.GetCurTime())
            {
                StartCoroutine(CallServer());
            }else
            {
                LoadJsonFromDisk();
            }
        }

        private IEnumerator CallServer()
        {
            var www = new WWW(UrlForCheck);
            yield return www;
            // A network failure falls back to the cached copy without touching the last-check
            // time, so the next Start tries the server again.
            if (www.error != null)
            {
                Debug.LogError("www error " + www.error);
                LoadJsonFromDisk();
                yield break;
            }
            var wt = LoadFromString(www.text);
            // A rejected server table leaves _curWheel unchanged and the timestamp unset, with no
            // fallback to disk.
            if (wt == null)
            {
                yield break;
            }
            PlayerPrefs.SetInt(InPrefsTimeLastCheck, (int)TormenexStatic.GetCurTime());
            SaveJsonToDisk(wt);
            _curWheel = wt;
            if (OnDataDownloaded != null)
                OnDataDownloaded(wt);
            Debug.Log("Load from serv");
        }

        private WheelTable LoadFromString(string d)
        {


            // Reverses SaveJsonToDisk: Base64 text to UTF-8 bytes to a serialized table; server
            // text must use the same encoding.
            var base64EncodedBytes = Convert.FromBase64String(d);
            var dataDesirialize = Encoding.UTF8.GetString(base64EncodedBytes);
            var wt = SerializeProxy.DeserializeObject<WheelTable>(dataDesirialize);
            if (wt == null)
            {
                Debug.LogError("desialize error");
                return null;
            }
            if (!CheckSign(wt))
            {
                Debug.LogError("Sign not equal");
                return null;
            }
            if (!CheckChanceSum(wt))
            {
                Debug.LogError("Check sum not right");
                return null;
            }
            return wt;

        }

        private void SaveJsonToDisk(WheelTable wt)
        {
            var serialize = SerializeProxy.SerializeObject(wt);
            var toBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(serialize));
            // This path must match the directory created in Awake from PathToSaveData.
            var path = Application.persistentDataPath + "/gamestoad/" + JSONFileName;
            File.WriteAllText(path, toBase64);
        }


        private void LoadJsonFromDisk()
        {
            var path = Application.persistentDataPath + "/gamestoad/" + JSONFileName;
            var data = File.ReadAllText(path);
            Debug.Log("Load from disk");
            var wt = LoadFromString(data);
            if (wt == null)
            {
                return;
            }
            _curWheel = wt;
            if (OnDataDownloaded != null)
                OnDataDownloaded(wt);
        }


        private bool CheckSign(WheelTable wt)
        {
            return wt.Hash == GenSign(wt);
        }

        private string GenSign(WheelTable wt)
        {
            CheckChanceSum(wt);
            return Crypto.Md5Sum(wt + SoltServer);
        }

        /// <summary>
        /// Each item's chances must total exactly 10000: 5000+3000+2000 passes, while 5000+4000
        /// rejects the whole table. A table with no items passes.
        /// </summary>
        private bool CheckChanceSum(WheelTable wt)
        {

            foreach (var wi in wt.WheelItems)
            {
                var sum = 0;
                foreach (var ch in wi.Chance)
                {
                    sum += ch;
                }
                if (sum != 10000)
                {
                    Debug.LogError("Summ chances on " + wi.Type + " is " + sum + " not 10000");
                    return false;
                }
            }
            return true;
        }



    }
}
