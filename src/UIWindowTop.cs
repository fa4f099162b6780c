/*
 * Leaderboard window. Init reads a flag from the configured URL that enables the top. Each
 * activation shows the empty state and, when the flag is set, asks the social server for the
 * global top. A successful response is deserialized into a wrapper, then its resp string into
 * UserForTop rows that fill the placeholders. After that the player's own position is requested,
 * and CompleteGlobalPos marks the matching row.
 */
using UnityEngine;using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A leaderboard row as it comes from the server, with every field kept as a string.
/// </summary>
[System.Serializable]
public class UserForTop
{
    public string user_id;
    public string level;
    public string score;
}
[System.Serializable]
public class Receipt
{
    public System.Collections.Generic.List<UserForTop> resp;
}

public class UIWindowTop : SimpleWindow
{
    public GameObject NothingRequests;
    public GameObject HasRequests;
    public UserTopController[] _requestsPlaceHolders;
    public UserForTop[] Users;
    public UIWrapContent WrapContent;

    protected override void Init()
    {
        // Placeholders are gathered from WrapContent's children on init, and their count caps how
        // many rows show.
        _requestsPlaceHolders = WrapContent.gameObject.GetComponentsInChildren<UserTopController>();
        StartCoroutine(CallServer());
    }

    protected override void CutsomActivate()
    {
        NGUITools.SetActive(NothingRequests, true);
        NGUITools.SetActive(HasRequests, false);
        CallServerTop();
    }

    void CallServerTop()
    {
        int lvl;
        // Levels above 100 are sent as 99, while 100 itself is sent unchanged.
        if ((int)Eprefs.GetInt("LevelMaxReached") > 100)
        {
            lvl = 99;
        }
        else
        {
            lvl = (int)Eprefs.GetInt("LevelMaxReached");
        }
        if (Eprefs.GetBool(SK.UsersTopActive))
        {
            SelriRex.SocialServer.Instance.GetGlobalTop(new System.Action<string>(CompleteGlobalTop), Error, lvl, string.Empty);
        }
    }

    IEnumerator CallServer()
    {
        WWW www = new WWW(ConfigManager.GetConfig().UrlForUserTops);
        yield return www;
        // A network error leaves the stored flag unchanged.
        if (www.error != null)
        {
            Debug.LogError("www error " + www.error);
            yield break;
        }
        int topConfig = 0;
        // Only text parsing to the integer 1 enables the top. Unparsable text leaves topConfig at
        // 0 and stores false.
        int.TryParse(www.text,out topConfig);
        Eprefs.SetBool(SK.UsersTopActive,topConfig == 1?true : false);
    }

    private void CompleteGlobalTop(string res)
    {
        Debug.Log("1 " +res);
        // Both the outer response and its resp string must deserialize, and an empty user list
        // leaves the view untouched.
        SelriRex.ComplexResponse deserializeObject = SelriRex.SerializeProxy.DeserializeObject<SelriRex.ComplexResponse>(res);
        if (deserializeObject == null || deserializeObject.resp == null )
        {
            return;
        }
        Users = SelriRex.SerializeProxy.DeserializeObject<UserForTop[]>(deserializeObject.resp);
        if (Users == null || Users.Length == 0)
        {
            return;
        }
        ShowTop();
    }

    private void CompleteGlobalPos(string res)
    {
        Debug.Log("MYPOS" + res);
        // The response is used as the player's zero-based row index, and Convert.ToInt64 throws on
        // non-numeric text.
        long val = System.Convert.ToInt64(res);
        ObscuredInt lastlvl = (ObscuredInt)Eprefs.GetInt("LevelMaxReached");
        int scorenow = 0;
        // The player's score sums stored high scores from level 0 through the maximum level
        // reached, inclusive. For example, a maximum of 2 sums LevelHightScore_0, _1 and _2.
        for (int i = 0; i <= lastlvl; i++)
        {
            var rec = "LevelHightScore_" + i;
            ObscuredInt high =Eprefs.GetInt(rec);
            scorenow += high;
        }
        // A position past the last shown row puts the player in the last row with the summed score;
        // otherwise that row keeps its server score.
        int shownRows = Mathf.Min(Users.Length, _requestsPlaceHolders.Length);
        if (val >= shownRows)
        {
            _requestsPlaceHolders[shownRows - 1].SetSpecialUser(true,scorenow);
        }
        else
        {
            _requestsPlaceHolders[val].SetSpecialUser(false, scorenow);
        }
    }

    /// <summary>
    /// Shared error callback for both server requests; it shows the empty state.
    /// </summary>
    void Error(string res, int a)
    {
        NGUITools.SetActive(NothingRequests, true);
        NGUITools.SetActive(HasRequests, false);
    }

    void ShowTop()
    {
        NGUITools.SetActive(NothingRequests, false);
        NGUITools.SetActive(HasRequests, true);

        // Every placeholder is hidden first, then one per user is filled and shown. Users beyond
        // the placeholder count are dropped.
        foreach (UserTopController item in _requestsPlaceHolders)
        {
            NGUITools.SetActive(item.gameObject, false);
        }
        var count = 0;
        foreach (var item in Users)
        {
            if (count < _requestsPlaceHolders.Length)
            {
            _requestsPlaceHolders[count].SetUser(item);
            NGUITools.SetActive(_requestsPlaceHolders[count].gameObject, true);
            }
            count++;
            
        }
        SetUserTop();
    }

    void SetUserTop()
    {
        SelriRex.SocialServer.Instance.GetGlobalPos(new System.Action<string>(CompleteGlobalPos), Error, (int)Eprefs.GetInt("LevelMaxReached"),string.Empty);
    }
}
