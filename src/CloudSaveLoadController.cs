/*
 * Backs up player progress to CloudOnce cloud storage and restores it from there. Save gathers
 * stored prefs and CurrencyController values into an AllNeededVars snapshot, turns it into JSON,
 * Base64-encodes it under a single cloud key and asks the storage to save. Load only starts a
 * cloud load, and the result arrives in OnCloudLoadComplete, which decodes the snapshot and writes
 * it back into prefs and CurrencyController. One instance survives scene loads and owns the cloud
 * event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CloudOnce;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

public class CloudSaveLoadController : MonoBehaviour
{
    public static CloudSaveLoadController Instance;
    /// <summary>
    /// The cloud key of the progress snapshot, kept as Base64 of its JSON.
    /// </summary>
    private const string CloudKey = "AllNeededVars";

    /// <summary>
    /// Keeps a single instance: the first one becomes Instance, and each later copy destroys its
    /// own game object.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Init();
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void Init()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        Cloud.OnCloudSaveComplete += OnCloudSaveComplete;
        Cloud.OnCloudLoadComplete += OnCloudLoadComplete;
    }

    /// <summary>
    /// Unsubscribes so the cloud events keep no reference to a destroyed object. A destroyed
    /// duplicate never subscribed, and removing a handler that was never added does nothing.
    /// </summary>
    private void OnDestroy()
    {
        Cloud.OnCloudSaveComplete -= OnCloudSaveComplete;
        Cloud.OnCloudLoadComplete -= OnCloudLoadComplete;
    }

    public void Save()
    {
        var vars = new AllNeededVars();
        vars.LoadFromGame();
        // The value must be set before Storage.Save is called so that the save includes it.
        CloudPrefs.SetString(CloudKey, Base64Encode(JsonConvert.SerializeObject(vars)));
        Cloud.Storage.Save();
    }

    /// <summary>
    /// The progress comes back in OnCloudLoadComplete.
    /// </summary>
    public void Load()
    {
        Cloud.Storage.Load();
    }

    private void CloudOnceInitializeComplete()
    {

    }

    private void OnCloudSaveComplete(bool arg)
    {
        Debug.Log("Save complite " + arg);
    }

    private void OnCloudLoadComplete(bool arg0)
    {
        Debug.Log("Load complite " + arg0);
        var data = CloudPrefs.GetString(CloudKey);
        // A failed load or an empty key leaves local progress unchanged.
        if (!arg0 || string.IsNullOrEmpty(data))
        {
            return;
        }
        // Overwrites local prefs and currency with the cloud values. Data that is not valid Base64
        // or JSON throws here.
        JsonConvert.DeserializeObject<AllNeededVars>(Base64Decode(data)).SaveToGame();
    }

    /// <summary>
    /// A plain snapshot of progress whose public fields become the JSON object stored in the cloud.
    /// </summary>
    public class AllNeededVars
    {
        public int Money;
        public int Hp;
        public Dictionary<Busters, int> BustersCount;
        public Dictionary<Skills, int> SkillsCount;
        public ObscuredInt MaxHpInc;
        public int LevelMaxReached;
        public int LevelMaxViewed;
        public List<int> ListScores;
        public List<int> ListStars;
        public List<int> Tutors;
        public Dictionary<int, List<int>> TutorsStages;
        public int LastServTime;
        public int CurVersionUpdater;

        public void LoadFromGame()
        {
            Money = (int)CurrencyController.Instance.Money;
            Hp = (int)CurrencyController.Instance.Hp;
            BustersCount = new Dictionary<Busters, int>();
            // Every integer from BMulticolor to BPanda inclusive is read, so a buster outside that range is
            // left out of the snapshot.
            for (int i = (int)Busters.BMulticolor; i <= (int)Busters.BPanda; i++)
            {
                BustersCount[(Busters)i] = Eprefs.GetInt("Buster_" + (Busters)i);
            }
            SkillsCount = new Dictionary<Skills, int>();
            // Skills are read the same way, covering every integer from SLopata to SPanda.
            for (int i = (int)Skills.SLopata; i <= (int)Skills.SPanda; i++)
            {
                SkillsCount[(Skills)i] = Eprefs.GetInt("Skill_" + (Skills)i);
            }
            MaxHpInc = Eprefs.GetInt("MaxHpIncrease", 0);
            LevelMaxViewed = Eprefs.GetInt("LevelMaxViewed", 0);
            LevelMaxReached = Eprefs.GetInt("LevelMaxReached", 0);
            ListScores = new List<int>();
            // Scores are read for indices 0 to LevelMaxReached - 1, so a LevelMaxReached of 3
            // gives three entries, and stars follow the same range.
            for (int i = 0; i < LevelMaxReached; i++)
            {
                ListScores.Add(Eprefs.GetInt("LevelHightScore_" + i));
            }
            ListStars = new List<int>();
            for (int i = 0; i < LevelMaxReached; i++)
            {
                ListStars.Add(Eprefs.GetInt("LevelStars_" + i));
            }
            LastServTime = Eprefs.GetInt("LastServTime", 0);
            Tutors = new List<int>();
            TutorsStages = new Dictionary<int, List<int>>();
            // Checks tutorials 1 to 15. A tutorial stored as 1 is listed, and so is each of its
            // stages 1 to 4 stored as 1. For example, tutorial 2 done with stage 3 done gives
            // Tutors [2] and TutorsStages {2: [3]}.
            for (int i = 1; i <= 15; i++)
            {
                var complite = Eprefs.GetInt(SK.TutorComplitePrefix + i);
                if (complite == 1)
                    Tutors.Add(i);
                for (int j = 1; j < 5; j++)
                {
                    var stageComplite = Eprefs.GetInt(SK.TutorComplitePrefix + i + "_" + j, -1);
                    if (stageComplite == 1)
                    {
                        if (!TutorsStages.ContainsKey(i))
                        {
                            TutorsStages[i] = new List<int>();
                        }
                        TutorsStages[i].Add(j);
                    }
                }
            }
            // Falls back to -1 when the key was never stored.
            CurVersionUpdater = Eprefs.GetInt(SK.CurVersionUpdate, -1);
        }
        public void SaveToGame()
        {
            Eprefs.SetInt("MoneyCount", Money);
            Eprefs.SetInt("HpCount", Hp);
            // Both the prefs and the live CurrencyController are set, so the running game shows
            // the restored amounts without a reload.
            CurrencyController.Instance.Money = Money;
            CurrencyController.Instance.Hp = Hp;
            // Only keys present in the snapshot are written, so a buster or skill missing from it
            // keeps its local count.
            foreach (var buster in BustersCount)
            {
                Eprefs.SetInt("Buster_" + buster.Key, buster.Value);
            }
            foreach (var skill in SkillsCount)
            {
                Eprefs.SetInt("Skill_" + skill.Key, skill.Value);
            }
            Eprefs.SetInt("MaxHpIncrease", MaxHpInc);
            Eprefs.SetInt("LevelMaxViewed", LevelMaxViewed);
            Eprefs.SetInt("LevelMaxReached", LevelMaxReached);
            // Indexes ListScores and ListStars up to LevelMaxReached - 1, so both lists need at
            // least LevelMaxReached entries or an ArgumentOutOfRangeException is thrown.
            for (int i = 0; i < LevelMaxReached; i++)
            {
                Eprefs.SetInt("LevelHightScore_" + i, ListScores[i]);
            }
            for (int i = 0; i < LevelMaxReached; i++)
            {
                Eprefs.SetInt("LevelStars_" + i, ListStars[i]);
            }
            Eprefs.SetInt("LastServTime", LastServTime);
            // Only completed stages and tutorials are written, as 1, so local completions that are
            // missing from the snapshot are not cleared.
            foreach (var c in TutorsStages)
            {
                foreach (var k in c.Value)
                {
                    Eprefs.SetInt(SK.TutorComplitePrefix + c.Key + "_" + k, 1);
                }
            }
            foreach (var c in Tutors)
            {
                Eprefs.SetInt(SK.TutorComplitePrefix + c, 1);
            }
            Eprefs.SetInt(SK.CurVersionUpdate, CurVersionUpdater);
        }
    }

    /// <summary>
    /// Encodes the text as UTF-8 bytes before Base64, and Base64Decode reverses both steps in the
    /// opposite order.
    /// </summary>
    public static string Base64Encode(string plainText)
    {
        var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
        return Convert.ToBase64String(plainTextBytes);
    }
    public static string Base64Decode(string base64EncodedData)
    {
        var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
        return Encoding.UTF8.GetString(base64EncodedBytes);
    }
}
