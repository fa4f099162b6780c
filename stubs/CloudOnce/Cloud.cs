// Stand-in for CloudOnce (cloud save over the platforms' cloud storage): the cloud prefs are held in memory, and the
// cloud copy is one file under Application.persistentDataPath ("cloud/cloudprefs.json"); each save and load answers
// at once through OnCloudSaveComplete / OnCloudLoadComplete.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace CloudOnce
{
    public static class Cloud
    {
        /// <summary>True when the cloud copy was written.</summary>
        public static event Action<bool> OnCloudSaveComplete;
        /// <summary>True when a cloud copy was there and the cloud prefs now hold it; false when there is none.</summary>
        public static event Action<bool> OnCloudLoadComplete;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "cloud", "cloudprefs.json"); }
        }

        public static class Storage
        {
            public static void Save()
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(CloudPrefs.Values));
                Debug.Log("[CloudOnce stand-in] saved " + CloudPrefs.Values.Count + " keys to " + FilePath);
                if (OnCloudSaveComplete != null) OnCloudSaveComplete(true);
            }

            public static void Load()
            {
                bool found = File.Exists(FilePath);
                CloudPrefs.Values = found
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
                Debug.Log("[CloudOnce stand-in] load " + (found ? "from " + FilePath : "found no cloud copy"));
                if (OnCloudLoadComplete != null) OnCloudLoadComplete(found);
            }
        }
    }

    /// <summary>Values that go to the cloud with the next Cloud.Storage.Save.</summary>
    public static class CloudPrefs
    {
        internal static Dictionary<string, string> Values = new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
