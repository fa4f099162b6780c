/*
 * Shows the treasure-hunt progress. Three chests unlock as the saved key count reaches the
 * KeysForPrize thresholds, and each chest's contents come from RewItems for the current chapter.
 * All progress is kept in Eprefs: Tkeys holds the keys, TPRecive the next chest index and TDone
 * the chapter index. UpdateView reads these to switch the buttons, chest states, reward preview
 * and a pulsing animation on the ready chest. OpenChest has to run before CollectReward, because
 * it fills the big reward slots that CollectReward then animates. CollectReward grants the items
 * and advances TPRecive, and after the third chest it resets the keys and moves to the next
 * chapter.
 */
using System.Collections.Generic;
using Assets.Scripts.Lib.ManagersView;
using Assets.Scripts.Lib.ManagersView.Messages;
using Assets.Scripts.MapEditor;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using TinyGame;
using CodeStage.AntiCheat.ObscuredTypes;

using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;


public class UIWindowSearchTreasure : SimpleWindow
{
    //init ui
    public UILabel KeyCount;
    /// <summary>
    /// Indexed by chest number, in step with NotRecivedPrizes, NotRecivedPrizesIcon and RewardArea;
    /// UpdateView loops over NotRecivedPrizes.Length, so the other arrays need at least that many
    /// entries.
    /// </summary>
    public GameObject[] RecivedPrizes;
    public GameObject[] NotRecivedPrizes;
    public GameObject[] NotRecivedPrizesIcon;
    public GameObject[] RewardArea;
    public GameObject PlayButton;
    public GameObject OpenChestButton;
    public GameObject CollectRewardPopUp;
    /// <summary>
    /// Key threshold for each chest; NeedCollectPrize compares only the entry at the current
    /// TPRecive index with Tkeys.
    /// </summary>
    public int[] KeysForPrize;
    public GameObject BgCatch;

    /// <summary>
    /// Relative amounts: the tween adds these to the icon's scale and rotation and then yoyos back,
    /// so the icon pulses between its base pose and the base plus these values.
    /// </summary>
    public Vector3 ScalePrize = new Vector3(0.3f,0.3f,0.3f);
    public Vector3 RoatetePrize = new Vector3(0f,0f,10f);
    public float TimeScale = 0.4f;
    public float TimeRoatate = 0.7f;

    //levels data
    private ConfigGame _currentConfig;
    /// <summary>
    /// Chest index that last got the pulse animation, with -1 meaning none yet; when it changes,
    /// UpdateView kills the old sequence.
    /// </summary>
    private int _lastanim = -1;

    //rewrd item
    [System.Serializable]
    public class RewardByChap
    {
        /// <summary>
        /// Reward lists for one chapter; GetCurRewardsInChest maps chest 0 to Chest1, 1 to Chest2
        /// and any other index to Chest3.
        /// </summary>
        public List<RewardItem> Chest1;
        public List<RewardItem> Chest2;
        public List<RewardItem> Chest3;
    }
    /// <summary>
    /// One entry per chapter, indexed by the saved TDone; TDone wraps to 0 at CountTreasChaps, so
    /// indexes up to CountTreasChaps minus one reach this list.
    /// </summary>
    public List<RewardByChap> RewItems;

    public UIGrid RewardAreaGrid;
    public UIRewardChestItem[] RewardAreaItems;
    public UIGrid RewardAreaGridBig;
    public UIRewardChestItem[] RewardAreaItemsBig;

    protected override void Init()
    {
        base.Init();
        _currentConfig = ConfigManager.GetConfig();
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        // The background blocker is shown in every scene except the main menu.
        NGUITools.SetActive(BgCatch,SceneManager.GetActiveScene().name != SceneNames.MainMenu.ToString());
        Debug.Log("Activate treasure search");
        Eprefs.SetBool("InTravel",true);
        // Hidden on each activation, so the collect popup only appears after OpenChest.
        NGUITools.SetActive(CollectRewardPopUp,false);
        UpdateView();
    }

    private void UpdateView()
    {
        var curOpenedKey = (int)Eprefs.GetInt("Tkeys");
        KeyCount.text = curOpenedKey+"/15";

        //init keys for prize:
        int curNeedKey = NeedCollectPrize();
        // Play is offered while no chest is ready, and the open-chest button while one is.
        NGUITools.SetActive(PlayButton,curNeedKey == -1);
        NGUITools.SetActive(OpenChestButton,curNeedKey != -1);

        // With TPRecive at 1, chest 0 shows as received, chests 1 and 2 as not received, and only
        // chest 1's reward preview is active.
        for (int i = 0; i < NotRecivedPrizes.Length; i++)
        {
            NGUITools.SetActive(NotRecivedPrizes[i],(int)Eprefs.GetInt("TPRecive") <= i);
            NGUITools.SetActive(RecivedPrizes[i],(int)Eprefs.GetInt("TPRecive") > i);
            NGUITools.SetActive(RewardArea[i],(int)Eprefs.GetInt("TPRecive") == i);
            if (i == curNeedKey)
            {
                // Kill runs before _go is reassigned below, so the OnKill reset restores the
                // previous chest's icon and not the new one.
                if (_lastanim != i && _mySequence!=null)
                {
                    _mySequence.Kill();
                    _mySequence = DOTween.Sequence();
                }
                if(_mySequence == null)
                    _mySequence = DOTween.Sequence();

                _go = NotRecivedPrizesIcon[i];
                // Loops 1000 times in yoyo relative to the current transform, so the icon keeps
                // pulsing while the window stays open; the Join makes the rotation run together
                // with the scale.
                var _m1 = _go.transform.DOScale(ScalePrize, TimeScale)
                    .SetRelative().SetLoops(1000, LoopType.Yoyo);
                _mySequence.Append(_m1);
                var _m2 = _go.transform.DORotate(RoatetePrize, TimeRoatate, RotateMode.Fast)
                    .SetRelative().SetLoops(1000, LoopType.Yoyo);
                _mySequence.Join(_m2);
                // When killed, the icon returns to unit scale and zero rotation, wherever the loop
                // stopped.
                _mySequence.OnKill(SetDefaultState);
                _mySequence.Play();
                _lastanim = i;
            }

            if ((int)Eprefs.GetInt("TPRecive") == i)
            {
                // Slots past the list's length are hidden, so a chest with fewer items leaves its
                // trailing slots off.
                var recItems = GetCurRewardsInChest(i);
                for (int j = 0; j < RewardAreaItems.Length; j++)
                {
                    UIRewardChestItem obj =  RewardAreaItems[j];
                    if (recItems.Count <= j)
                    {
                        NGUITools.SetActive(obj.gameObject,false);
                        continue;
                    }
                    NGUITools.SetActive(obj.gameObject,true);
                    obj.Icon.spriteName = recItems[j].GetNamesForChests();
                    NGUITools.SetActive(obj.CountObj, true);
                    obj.CountItem.text =  recItems[j].GetCount().ToString();
                }
                RewardAreaGrid.repositionNow = true;
                RewardAreaGrid.Reposition();   
            }    
        }
    }

    List<RewardItem> GetCurRewardsInChest(int index)
    {
        var item = RewItems[(int) Eprefs.GetInt("TDone")];
        if (index == 0)
        {
            return item.Chest1;
        }
        if (index == 1)
        {
            return item.Chest2;
        }
        return item.Chest3;
    }
    private void SetDefaultState()
    {
        _go.transform.localScale = new Vector3(1,1,1);
        _go.transform.localEulerAngles = new Vector3(0,0,0);
    }

    /// <summary>
    /// Returns the current TPRecive index once Tkeys reaches that chest's threshold, else -1. With
    /// thresholds {5,10,15} and Tkeys 7, a TPRecive of 1 gives -1 because 10 &lt;= 7 fails, while a
    /// TPRecive of 0 gives 0.
    /// </summary>
    private int NeedCollectPrize()
    {
        var keys = (int)Eprefs.GetInt("Tkeys");
        for (int i = 0; i < KeysForPrize.Length; i++)
        {
            var countKeys = KeysForPrize[i];
            if (countKeys <= keys && i == (int)Eprefs.GetInt("TPRecive"))
                return i;
        }
        return -1;
    }
    public void PlayLevel()
    {
        Eprefs.SetBool("InTravel", true);
        Debug.Log("Press play");

        // Each chapter covers a block of 15 levels, and the level to play is one past the keys
        // already earned: with TDone 1 and Tkeys 4 it is GameOffset + 15 + 4 + 1, which is
        // GameOffset + 20.
        var numLevel = ConfigGame.GameOffset + (15 * (int)Eprefs.GetInt("TDone")) + (int)Eprefs.GetInt("Tkeys") + 1;
    
        Debug.Log("Level to select " + numLevel);
        Eprefs.SetInt("LevelSelectToLoad",numLevel);
        // With no lives left, the NeedHears window opens instead of level select.
        WindowManager.instance.OpenWindow((int)CurrencyController.Instance.Hp > 0 ? WindowNames.LevelSelect : WindowNames.NeedHears);
        DeactivateThis();
    }

    public void OpenChest()
    {
        Debug.Log("Press open chest");
        // Killing the pulse resets the icon through OnKill; the fresh empty sequence keeps
        // _mySequence non-null for the later Kill calls.
        _mySequence.Kill();
        _mySequence = DOTween.Sequence();
        NGUITools.SetActive(CollectRewardPopUp,true);
        // Fills the large popup slots the same way UpdateView fills the small preview;
        // AnimateRewards later checks which of these slots are active.
        var recItems = GetCurRewardsInChest((int)Eprefs.GetInt("TPRecive"));
        for (int j = 0; j < RewardAreaItemsBig.Length; j++)
        {
            UIRewardChestItem obj = RewardAreaItemsBig[j];
            if (recItems.Count <= j)
            {
                NGUITools.SetActive(obj.gameObject,false);
                continue;
            }
            NGUITools.SetActive(obj.gameObject,true);
            obj.Icon.spriteName = recItems[j].GetNamesForChests();
            NGUITools.SetActive(obj.CountObj, true);
            obj.CountItem.text =  recItems[j].GetCount().ToString();
        }
        RewardAreaGridBig.repositionNow = true;
        RewardAreaGridBig.Reposition();   
    }

    public void CollectReward()
    {
        var numRecieve = Eprefs.GetInt("TPRecive");
        var rec = GetCurRewardsInChest(numRecieve);
        foreach (var reward in rec)
        {
            // Busters and skills add to counters in Eprefs keyed by their name; health rewards add
            // CountHealth to lives or to money, depending on their Health kind.
            if(reward.CountBusters > 0)
                Eprefs.UpdateInt("Buster_"+reward.Buster,reward.CountBusters);
            if(reward.CountSkills > 0)
                Eprefs.UpdateInt("Skill_"+reward.Skill,reward.CountSkills);
            if(reward.CountHealth > 0)
            {
                if(reward.Health == Healths.Life)
                {
                    CurrencyController.Instance.Hp += reward.CountHealth;
                }
                if (reward.Health == Healths.Money)
                {
                    CurrencyController.Instance.Money += reward.CountHealth;
                }
                
            }
        }
        // Runs while the big slots still hold this chest's items and positions.
        AnimateRewards();
        numRecieve+=1;
        Eprefs.SetInt("TPRecive", numRecieve);
        NGUITools.SetActive(CollectRewardPopUp,false);
        // After the third chest the hunt restarts: the chest index and keys return to 0, and TDone
        // advances, wrapping at CountTreasChaps (with 3 chapters, 2 becomes 0).
        if (numRecieve >= 3)
        {
            Eprefs.SetInt("TPRecive",0);

            var numDone = Eprefs.GetInt("TDone") + 1;
            Eprefs.SetInt("TDone", numDone >= _currentConfig.CountTreasChaps() ?0 : numDone);

            Eprefs.SetInt("Tkeys",0);

            Eprefs.SetBool("InTravel",false);
        }
        UpdateView();
    }

    /// <summary>
    /// Spawns one flying copy for each active big slot, placed at that slot's position with its
    /// icon and its count label reference. Each copy starts 0.1 later than the previous one, so the
    /// delays run 0, 0.1, 0.2.
    /// </summary>
    private void AnimateRewards()
    {
        float showTime = 0;
        foreach (var c in RewardAreaItemsBig)
        {
            if (!c.gameObject.activeSelf) continue;

            var o = NGUITools.AddChild(this.PanelUI.gameObject, AnimatedRewardPrefab) as GameObject;
            o.SetActive(false);
            var rewardItem = o.GetComponent<UIRewardChestItem>();
            o.transform.position = c.transform.position;
            rewardItem.CountItem = c.CountItem;
            rewardItem.Icon.spriteName = c.Icon.spriteName;
            
            o.SetActive(true);
            rewardItem.AnimateThisReward(AnimateTargetPointForRewards,showTime);
            showTime += 0.1f;
        }
    }


    public Transform AnimateTargetPointForRewards;
    public GameObject AnimatedRewardPrefab;
    /// <summary>
    /// Pulse tween on the ready chest; its OnKill callback resets _go.
    /// </summary>
    private Sequence _mySequence;
    /// <summary>
    /// Icon that is currently pulsing, and the one SetDefaultState resets.
    /// </summary>
    private GameObject _go;
}
