/*
 * Caches friends' max-level scores in Eprefs and refreshes them from SocialServer five seconds
 * after start and after each active-scene change. A refresh happens only when Facebook reports a
 * login and TimeBetweenChecks has passed since the last attempt.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SelriRex;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SocialCacheData : MonoBehaviour {
    public static SocialCacheData Instance;
    public SocialScore[] FriendsMaxLevels;
    public int TimeBetweenChecks;

    public void Awake () {

        if (Instance == null) {
            Instance = this;
            // Loads the saved scores first, so FriendsMaxLevels has data before any server reply.
            LoadScores (Eprefs.GetString (SK.SocialFriendsMaxLevels));
            Init ();
        } else {
            Destroy (gameObject);
        }

    }

    void Start () {

        StartCoroutine (LoadFriendsMaxLevels ());
    }

    void LoadScores (string data) {
        var scores = SerializeProxy.DeserializeObject<SocialScore[]> (data);
        // An empty or unreadable input keeps the previous array.
        if (scores == null || scores.Length == 0) {
            return;
        }
        FriendsMaxLevels = scores;
    }

    void OnCompliteGetMaxLevels (string responce) {
        var resp = SerializeProxy.DeserializeObject<ComplexResponse> (responce);
        if (resp == null || resp.resp == null) {
            return;
        }
        LoadScores (resp.resp);
        Eprefs.SetString (SK.SocialFriendsMaxLevels, resp.resp);
    }

    void Init () {
        SceneManager.activeSceneChanged += NewSceneActiv;
    }

    void NewSceneActiv (Scene arg0, Scene arg1) {
        StartCoroutine (LoadFriendsMaxLevels ());
    }

    bool IsLogin () {
        return Facebook.Unity.FB.IsLoggedIn;
    }

    IEnumerator LoadFriendsMaxLevels () {
        yield return new WaitForSeconds (5);
        if (!IsLogin ()) {
            yield break;
        }
        var t = (int) TormenexStatic.GetCurTime ();
        // With TimeBetweenChecks 600 and a last check at 1000, time 1500 gives 900 ≤ 1000 and
        // skips; time 1700 gives 1100 and proceeds.
        if (t - TimeBetweenChecks <= Eprefs.GetInt (SK.SocialFriendsMaxLevelsLastTime, 0)) {
            yield break;
        }
        // The timestamp is saved before the request, so a failed request still waits the full
        // interval.
        Eprefs.SetInt (SK.SocialFriendsMaxLevelsLastTime, t);
        Debug.Log ("Try get friends max lev");
        SocialServer.Instance.GetFriendsMaxLevels (OnCompliteGetMaxLevels);
    }

}
