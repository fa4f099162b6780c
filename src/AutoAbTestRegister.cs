using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Register player in AB test group
/// </summary>
public class AutoAbTestRegister : MonoBehaviour
{
    public int AbTestNum;
    public int[] GroupsWeight;
    public bool OnlyForNewUsers;
    public bool DisableOnAndroid;
    public bool DisableOnIos;

    void Awake()
    {
        // When OnlyForNewUsers is set, players who have reached past level 1 are never entered.
        if (OnlyForNewUsers && Eprefs.GetInt("LevelMaxReached", 1) > 1)
            return;
#if UNITY_ANDROID
        if (DisableOnAndroid)
            return;
#elif UNITY_IOS
        if (DisableOnIos)
            return;
#endif
        // A value of -1 means the player is not yet in a group, so an existing group is never
        // drawn again.
        int group = Eprefs.GetInt(SK.InAbTestGroupPrefix + AbTestNum, -1);
        if (group == -1)
        {
            RegisterInAbTest();
        }
    }

    private void RegisterInAbTest()
    {
        int groupNum = GenGroup();
        Debug.Log("SET AB " + AbTestNum + " to group " + groupNum);
        // The group is saved before it is logged, so it stays fixed across runs.
        Eprefs.SetInt(SK.InAbTestGroupPrefix + AbTestNum, groupNum);
        Dictionary<string, string> ev = new Dictionary<string, string> { { "abid", AbTestNum + "_" + groupNum } };
        AnalyticController.Instance.LogEvent(AnalyticEvents.ABTestV2.ToString(), ev);
    }

    /// <summary>
    /// This draws a group index with odds in proportion to its weight. For weights {1,3}, a draw of
    /// 0 picks group 0 and draws of 1 to 3 pick group 1.
    /// </summary>
    private int GenGroup()
    {
        int weightSum = 0;
        for (int i = 0; i < GroupsWeight.Length; i++)
        {
            weightSum += GroupsWeight[i];
        }

        // The int overload of Random.Range leaves out the top value, which keeps the draw below
        // weightSum.
        int randNum = Random.Range(0, weightSum);

        weightSum = 0;
        for (int i = 0; i < GroupsWeight.Length; i++)
        {
            weightSum += GroupsWeight[i];
            if (weightSum > randNum)
            {
                return i;
            }
        }

        // This is reached when the weights are empty or add up to zero or less, and group 0 is
        // then used.
        return 0;
    }
}
