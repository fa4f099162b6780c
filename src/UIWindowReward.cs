/*
 * Reward window that shows and grants a chest of RewardItems for four event kinds: daily,
 * location, sticker and market. SetRewardAndShow sets Current, fills the text and slots from the
 * list ConfigurateChest picks for it, and opens one second later. CollectReward reads that list
 * again to add busters, skills, lives or money, spawns animated copies of the visible slots, and
 * closes after 1.5 s. Init grants a location reward once per qualifying level. Update runs an
 * eight-hour countdown that fires the daily reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Serializable pair of a sticker type and its reward list.
/// </summary>
[System.Serializable]
public class StickerReward
{
    public StickerType type;
    public List<RewardItem>Reward;
}

public class UIWindowReward : SimpleWindow
{
    public UILabel Desc;
    public UIGrid Grid4;
    public UIGrid Grid5_1;
    public UIGrid Grid5_2;

    public UIRewardChestItem[] RewardAreaItemsBig;

    public GameObject AnimatedRewardPrefab;
    public Transform AnimateTargetPointForRewards;

    /// <summary>
    /// TimeChanged receives the formatted countdown text every frame while the timer runs.
    /// </summary>
    public delegate void TimerChange(string time);

    public event TimerChange TimeChanged;

    public EventTypeReward Current;
    public List<RewardItem> Daily;
    public List<RewardItem> Location;
    public List<RewardItem> Market;
    public StickersRewards RewardForSticker;

    public BoxCollider Button;
    /// <summary>
    /// Daily interval in seconds: 60*60*8 = 28800, which is eight hours.
    /// </summary>
    int daily = 60 * 60 * 8;
    /// <summary>
    /// _time and _recTime hold the current and last-granted times as of the last check. Update does
    /// not refresh them; it adds elapsed frame time into _t1 instead.
    /// </summary>
    private double _time;
    private double _recTime;
    private bool _timeInit;
    private float _t1 ;
    protected override void CutsomActivate()
    {
        Button.enabled = true;
    }
    protected override void Init()
    {
        var lvl = (int)Eprefs.GetInt("LevelMaxReached");
        // Qualifies on levels 10, 19, 28 and so on (lvl%9 == 1 and above 1). The per-level flag is
        // set before showing, so each level grants this once.
        if (lvl%9 == 1 && lvl > 1 && !Eprefs.GetBool(SK.LocationReward+lvl))
        {
            Eprefs.SetBool(SK.LocationReward+lvl,true);
            SetRewardAndShow(EventTypeReward.location);
        }
        CheckEverydayReward();
    }

    void CheckEverydayReward()
    {
        _time = TormenexStatic.GetCurTime();
        _recTime = Eprefs.GetInt("DailyBonusRewardTime");
        // A stored time of zero means none was saved, so the current time is stored as the start.
        // Every branch enables the timer.
        if (_recTime == 0)
        {
            Eprefs.SetInt("DailyBonusRewardTime", (int)_time);
            _recTime = Eprefs.GetInt("DailyBonusRewardTime");
            _timeInit = true;
        }
        else
        {
            if (_time > (_recTime + daily))
            {
                _timeInit =true;
            }
            else
            {
                _timeInit = true;
            }
        }
    }

    /// <summary>
    /// Shows the daily reward and restarts the countdown from now. Items are only granted later, in
    /// CollectReward.
    /// </summary>
    void SetBonus()
    {
        _timeInit = false;
        SetRewardAndShow(EventTypeReward.daily);
        _time = TormenexStatic.GetCurTime();
        Eprefs.SetInt("DailyBonusRewardTime", (int)_time);
        _recTime = Eprefs.GetInt("DailyBonusRewardTime");
        _timeInit = true;
        _t1 = 0;
    }

    void Update()
    {
        if (!_timeInit)
        {
            return;
        }
        _t1 += Time.deltaTime;
        // Remaining seconds = 28800 - (time since last grant at check) - _t1. Example: a grant
        // 7200 s before the check and 600 s of frames gives 21000 s, which is hour 5, min 50, sec
        // 0, so the hours format is used.
        int res = (int)((daily - (_time - _recTime)) - _t1);
        int day = res/(86400);
        int hour = (res -  day*86400)/(3600);
        int min = (res - day*86400 - hour*3600)/(60);
        int sec = (res - day*86400 - hour*3600 - min*60);
        string fin = string.Empty;
        if (hour > 0)
        {
            fin = string.Format(I2.Loc.ScriptLocalization.Get(LK.CloudAdventuresTimerHours), hour, min);
        }
        else
        {
            fin = string.Format(I2.Loc.ScriptLocalization.Get(LK.CloudAdventuresTimerMinutes), min, sec);
        }
        if(TimeChanged != null)
            TimeChanged(fin);
        // Once the remaining time drops below zero, SetBonus shows the daily reward and resets _t1
        // to zero.
        if (res < 0)
        {
            SetBonus();
        }
    }

    public void SetRewardAndShow(EventTypeReward type)
    {
        Current = type;
        Desc.text = GetTextByType();
        ShowRewards(RewardAreaItemsBig, Grid4, Grid5_1, Grid5_2);
        // The window opens after 1 s through Invoke by method name.
        Invoke("OpenWindow", 1f);
    }

    void OpenWindow()
    {
        ActivateThis();
    }

    private string GetTextByType()
    {
        switch (Current)
        {
            case EventTypeReward.daily:
                return I2.Loc.ScriptLocalization.Get(LK.RewardWindowDesc2);
            case EventTypeReward.location:
                return I2.Loc.ScriptLocalization.Get(LK.RewardWindowDesc1);
            case EventTypeReward.sticker:
                return I2.Loc.ScriptLocalization.Get(LK.RewardWindowDesc3);
            case EventTypeReward.market:
                return I2.Loc.ScriptLocalization.Get(LK.RewardWindowDesc4);
        
        }
        return string.Empty;
    }
    /// <summary>
    /// Fewer than 5 rewards go into grid4; otherwise slots 0 to 3 go to grid5_1 and the rest to
    /// grid5_2. Example: 6 rewards with 8 slots puts slots 0 to 3 in grid5_1 and 4 to 7 in grid5_2,
    /// with slots 6 and 7 hidden.
    /// </summary>
    private void ShowRewards(UIRewardChestItem[] items, UIGrid grid4, UIGrid grid5_1, UIGrid grid5_2)
    {
        List<RewardItem> rewards = ConfigurateChest();
        if (rewards == null)
        {
            return;
        }
        for (int i = 0; i < items.Length; i++)
        {
            UIRewardChestItem item = items[i];
            if (rewards.Count < 5)
            {
                TormenexStatic.SetToParent(item.gameObject, grid4.transform);
            }
            else if (i < 4)
            {
                TormenexStatic.SetToParent(item.gameObject, grid5_1.transform);
            }
            else
            {
                TormenexStatic.SetToParent(item.gameObject, grid5_2.transform);
            }
            if (rewards.Count <= i)
            {
                NGUITools.SetActive(item.gameObject, false);
                continue;
            }
            NGUITools.SetActive(item.gameObject, true);
            NGUITools.SetActive(item.CountObj, true);
            item.Icon.spriteName = rewards[i].GetNamesForChests();
            item.CountItem.text = rewards[i].GetCount().ToString();
        }
        grid4.enabled = true;
        grid5_1.enabled = true;
        grid5_2.enabled = true;
    }

    public void CollectReward()
    {
        // The collider is disabled first, and CutsomActivate enables it again when the window next
        // activates.
        Button.enabled = false;
        List<RewardItem> rewards = ConfigurateChest();
        if (rewards == null)
        {
            return;
        }
        // Busters and skills add to integer prefs keyed by name. Health rewards add to lives or
        // money depending on Health, and zero counts grant nothing.
        foreach (RewardItem item in rewards)
        {
            if (item.CountBusters > 0)
            {
                Eprefs.UpdateInt("Buster_" + item.Buster, item.CountBusters);
            }
            if (item.CountSkills > 0)
            {
                Eprefs.UpdateInt("Skill_" + item.Skill, item.CountSkills);
            }
            if (item.CountHealth > 0)
            {
                if (item.Health == Healths.Life)
                {
                    CurrencyController.Instance.Hp += item.CountHealth;
                }
                if (item.Health == Healths.Money)
                {
                    CurrencyController.Instance.Money += item.CountHealth;
                }
            }
        }

        // Removes the scheduled push only when a LocalPushes instance exists.
        if (LocalPushes.Instance != null)
        {
            LocalPushes.Instance.DeleteCloudPush();
            
        }
        AnimateRewards();
        StartCoroutine(WaitAnimations());
    }
    IEnumerator WaitAnimations()
    {
        yield return new WaitForSeconds(1.5f);
        DeactivateThis();

    }

    private List<RewardItem> ConfigurateChest()
    {
        switch (Current)
        {
            case EventTypeReward.daily:
                return Daily;
            case EventTypeReward.location:
                return Location;
            case EventTypeReward.sticker:
                
                // Sticker rewards are keyed on the active sticker stored in ObscuredPrefs, not on
                // a type passed in.
                var type = (StickerType)ObscuredPrefs.GetInt(SK.StickerActive);
                return RewardForSticker.GetReward(type);
            case EventTypeReward.market:
                return Market;
        }
        return null;
    }

    /// <summary>
    /// Only visible slots are copied. Each one spawns a prefab instance under PanelUI at the slot's
    /// position, copies its text and icon, and is animated toward AnimateTargetPointForRewards.
    /// </summary>
    private void AnimateRewards()
    {
        foreach (var item in RewardAreaItemsBig)
        {
            if (item.gameObject.activeSelf)
            {
                GameObject go = NGUITools.AddChild(PanelUI.gameObject, AnimatedRewardPrefab);
                // The instance stays inactive while it is positioned and filled, then is activated
                // before animating.
                go.SetActive(false);
                UIRewardChestItem anim = go.GetComponent<UIRewardChestItem>();
                go.transform.position = item.transform.position;
                anim.CountItem.text = item.CountItem.text;
                anim.Icon.spriteName = item.Icon.spriteName;
                go.SetActive(true);
                anim.AnimateThisReward(AnimateTargetPointForRewards, 0);
            }
        }
    }
}
