/*
 * Sticker collection browser. It fills each StickerInfoView from the StickerInfo at the same index
 * and counts the unlocked ones. The player scrolls a centring grid, and the centred sticker drives
 * the big icon, name, description and reward list. Activation subscribes Centered and schedules
 * Initizlize, which picks the starting sticker from flags set by SetNewSticker (a newly earned
 * sticker, later handed to the reward window) or SetCustomActivate (a chosen sticker).
 * _centeredSticker, set in Centered, is the key ShowRewards uses to fetch rewards.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
public class UIStickerCollectionWindow : SimpleWindow
{
    public StickerInfo[] Stickers;
    public UIGrid StickersViewGrid;
    public UICenterOnChild StickersViewGridCenter;
    public StickerInfoView[] StickersInfoList;

    public UIRewardChestItemPlus[] RewardAreaItemsBig;
    public UIGrid RewardGrid;

    public UISprite StickerIcon;
    public StickerIconController StickerIconController;
    public UILabel StickerDescriptionLabel;
    public UILabel StikersUnlockCountLabel;
    public UILabel StikersNameLabel;

    public GameObject LeftArrow;
    public GameObject RightArrow;
    public int CurrentIconIndex;

    /// <summary>
    /// Set by SetCustomActivate and cleared in Initizlize after it is used.
    /// </summary>
    private bool _custom;
    /// <summary>
    /// Set by SetNewSticker and cleared only in WaitAndShow, so it stays true until
    /// CompleteAnimation runs.
    /// </summary>
    private bool _new;
    public StickersRewards RewardForSticker;
    /// <summary>
    /// Sticker type targeted by whichever of the two flags above is set.
    /// </summary>
    private StickerType _curStick;
    /// <summary>
    /// Type of the sticker currently centred; ShowRewards reads it to fetch rewards.
    /// </summary>
    private StickerType _centeredSticker;


    protected override void CutsomActivate()
    {
        Invoke("Initizlize", 0.01f);
        StickersViewGridCenter.onCenter += Centered;
    }
    protected override void CutsomDeActivate()
    {
        StickersViewGridCenter.onCenter -= Centered;
    }
    void Initizlize()
    {
        var count = 0;
        var countUnlock = 0;
        // StickersInfoList and Stickers are paired by index, so Stickers needs at least as many
        // entries as the view list.
        foreach (StickerInfoView inf in StickersInfoList)
        {
            inf.SetView(Stickers[count]);
            if (inf.CheckUnlocked())
            {
                countUnlock++;
            }
            count++;
        }
        // The localized format gets the unlocked count and the total sticker count as its first
        // and second arguments, for example 3 and 12.
        StikersUnlockCountLabel.text = string.Format(I2.Loc.ScriptLocalization.Get(LK.StickersUnlock),countUnlock,Stickers.Length);
        // _new is checked before _custom. The newly earned sticker is centred and then plays its
        // Animate effect.
        if(_new)
        {
            var intik = GetStickerInfoByType(_curStick);
            StickersViewGridCenter.CenterOn(intik.transform);
            Centered(intik.gameObject);
            intik.Animate();
        }
        else
        {
            if (_custom)
            {
                // Uses the view found by GetCustomStickerByType, which returns null for a type
                // with no view.
                var target = GetCustomStickerByType(_curStick).transform;
                StickersViewGridCenter.CenterOn(target);
                Centered(target.gameObject);
                _custom = false;
            }
            else
            {
                // Default case: with k unlocked stickers it centres grid child k-1, so 3 unlocked
                // gives child 2, and with none it centres child 0. This lands on the last unlocked
                // sticker only when unlocked stickers come first in the grid.
                if (countUnlock == 0)
                {
                    StickersViewGridCenter.CenterOn(StickersViewGrid.GetChild(countUnlock));
                    Centered(StickersViewGrid.transform.GetChild(countUnlock).gameObject);
                }
                else
                {
                    StickersViewGridCenter.CenterOn(StickersViewGrid.GetChild(countUnlock - 1));
                    Centered(StickersViewGrid.transform.GetChild(countUnlock - 1).gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Sets arrows, fills the big icon, name and description from the centered view, then its
    /// rewards. Locked stickers get gray icon sprites instead of white.
    /// </summary>
    void Centered(GameObject centered)
    {
        SetupArrows(centered);
        foreach (StickerInfoView starInfo in StickersInfoList)
        {
            StickerInfoView starInfoCurrent = starInfo;
            if (starInfo == centered.GetComponent<StickerInfoView>())
            {
                if (starInfoCurrent.CheckUnlocked())
                {
                    StickerIcon.spriteName = starInfoCurrent.Info.TypeOfSticker.ToString();
                    StickerIconController.SetSticker(starInfoCurrent.Info.TypeOfSticker);
                    _centeredSticker = starInfoCurrent.Info.TypeOfSticker;
                    StickerDescriptionLabel.text = I2.Loc.ScriptLocalization.Get(LK.StickerCollectionDesc_ + starInfoCurrent.Info.TypeOfSticker.ToString());
                    StikersNameLabel.text = I2.Loc.ScriptLocalization.Get(LK.StickerCollectionName_ + starInfoCurrent.Info.TypeOfSticker.ToString());
                    // Looks up the icon controller among this window's children with
                    // GetComponentInChildren, which returns the first one found rather than the
                    // StickerIconController field.
                    var curIcon = GetComponentInChildren<StickerIconController>();
                    UISprite[] side = curIcon.CurrentSticker.GetComponentsInChildren<UISprite>();
                    foreach (UISprite col in side)
                    {
                        col.color = Color.white;
                    }
                    // Each view is told whether it is the centred one, so at most one receives
                    // true per call.
                    starInfoCurrent.Centered(true);
                }
                else
                {
                    StickerIcon.spriteName = starInfoCurrent.Info.TypeOfSticker.ToString();
                    StickerIconController.SetSticker(starInfoCurrent.Info.TypeOfSticker);
                    _centeredSticker = starInfoCurrent.Info.TypeOfSticker;
                    StickerDescriptionLabel.text = I2.Loc.ScriptLocalization.Get(LK.StickerCollectionDesc_ + starInfoCurrent.Info.TypeOfSticker.ToString());
                    StikersNameLabel.text = I2.Loc.ScriptLocalization.Get(LK.StickerCollectionName_ + starInfoCurrent.Info.TypeOfSticker.ToString());
                    var curIcon = GetComponentInChildren<StickerIconController>();
                    UISprite[] side = curIcon.CurrentSticker.GetComponentsInChildren<UISprite>();
                    foreach (UISprite col in side)
                    {
                        col.color = Color.gray;
                    }
                    starInfoCurrent.Centered(true);
                }
            }
            else
            {
                starInfoCurrent.Centered(false);
            }
        }
        // Rewards refresh after _centeredSticker is updated. If the centred object carries no
        // matching view, the previous sticker's rewards are shown again.
        ShowRewards(RewardAreaItemsBig, RewardGrid);
    }
    /// <summary>
    /// Same position scan as the profile window. The index is a position in StickersInfoList, but
    /// the last-position test uses the grid's child count, so both must match in length and order.
    /// </summary>
    void SetupArrows(GameObject cent)
    {
        var count = 0;
        foreach (StickerInfoView starInfo in StickersInfoList)
        {
            StickerInfoView starInfoCurrent = starInfo;
            Debug.Log("cent "+cent);
            if (starInfo == cent.GetComponent<StickerInfoView>())
            {
                if (count == 0)
                {
                    CurrentIconIndex = count;
                    NGUITools.SetActive(LeftArrow, false);
                    NGUITools.SetActive(RightArrow, true);
                    return;
                }
                else
                {
                    if (count == StickersViewGrid.GetChildList().Count - 1)
                    {
                        CurrentIconIndex = count;
                        NGUITools.SetActive(LeftArrow, true);
                        NGUITools.SetActive(RightArrow, false);
                        return;
                    }
                    else
                    {
                        CurrentIconIndex = count;
                        NGUITools.SetActive(LeftArrow, true);
                        NGUITools.SetActive(RightArrow, true);
                        return;

                    }
                }
            }
            count++;
        }
    }
    public void Next()
    {
        // Moves by grid child index, so StickersInfoList order must mirror the grid's children for
        // CurrentIconIndex to refer to the same item.
        Transform next = StickersViewGrid.GetChild(CurrentIconIndex + 1);
        StickersViewGridCenter.CenterOn(next);

    }

    public void Prev()
    {
        Transform next = StickersViewGrid.GetChild(CurrentIconIndex - 1);
        StickersViewGridCenter.CenterOn(next);
    }
    /// <summary>
    /// Linear search over Stickers. An absent type returns 0, the same value as a sticker that
    /// needs zero unlocks.
    /// </summary>
    public int GetUnlockCountForSticker(StickerType type)
    {
        foreach (StickerInfo inf in Stickers)
        {
            if (type == inf.TypeOfSticker)
            {
                return inf.UnlockCount;
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns null when no view has the type. Initizlize dereferences the result, so
    /// SetCustomActivate needs a type present in StickersInfoList.
    /// </summary>
    public GameObject GetCustomStickerByType(StickerType type)
    {
        foreach (StickerInfoView inf in StickersInfoList)
        {
            if (type == inf.Info.TypeOfSticker)
            {
                return inf.gameObject;
            }
        }
        return null;
    } 
    public StickerInfoView GetStickerInfoByType(StickerType type)
    {
        foreach (StickerInfoView inf in StickersInfoList)
        {
            if (type == inf.Info.TypeOfSticker)
            {
                return inf;
            }
        }
        return null;
    }
    /// <summary>
    /// Both fields are set before ActivateThis, so Initizlize, scheduled from CutsomActivate, finds
    /// them.
    /// </summary>
    public void SetCustomActivate(StickerType type)
    {
        _custom = true;
        _curStick = type;
        ActivateThis();
    }
    public void SetNewSticker(StickerType type)
    {
        _new = true;
        _curStick = type;
        ActivateThis();
        // TweenColorAnimate is scheduled at 0.1 s, after the 0.01 s Initizlize has centred the new
        // sticker, so it tints that sticker's icon sprites.
        Invoke("TweenColorAnimate", 0.1f);
    }
    private void TweenColorAnimate()
    {
        var curIcon = GetComponentInChildren<StickerIconController>();
        UISprite[] side = curIcon.CurrentSticker.GetComponentsInChildren<UISprite>();
        foreach (UISprite col in side)
        {
            // Each sprite gets its own 2-second tween toward white. The getter forces the sprite
            // to gray when the tween reads its start value, so every sprite fades from gray to
            // white.
            var seq = DOTween.Sequence();
            var tweenColor = DOTween.To
                                        (() =>
                                        {
                                            var c = Color.gray;
                                            col.color = c;
                                            return c;
                                        }
                                        , x => col.color = x, Color.white, 2f).Play();
        }
        
    }
    /// <summary>
    /// While _new is set, finishing the animation opens the sticker reward window instead of only
    /// closing this one.
    /// </summary>
    public void CompleteAnimation()
    {
        if (_new)
        {
            WaitAndShow();
        }
        else
        {
        DeactivateThis();
        }
    }
    private void WaitAndShow()
    {
        _new = false;
        // Uses an as cast, so the window registered under RewardWindow must be a UIWindowReward.
        var win = WindowManager.instance.GetWindowByName(WindowNames.RewardWindow) as UIWindowReward;
        win.SetRewardAndShow(EventTypeReward.sticker);
        DeactivateThis();
        
    }
    private void ShowRewards(UIRewardChestItemPlus[] items, UIGrid grid4)
    {
        // A null reward list leaves every item as it was.
        List<RewardItem> rewards = ConfigurateChest();
        if (rewards == null)
        {
            return;
        }
        for (int i = 0; i < items.Length; i++)
        {
            UIRewardChestItemPlus item = items[i];
            // With fewer than five rewards, every item is reparented under grid4; with five or
            // more, items stay where they are. Items past the reward count are hidden, so 3
            // rewards with 4 items shows items 0 to 2.
            if (rewards.Count < 5)
            {
                TormenexStatic.SetToParent(item.gameObject, grid4.transform);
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
                // The description key is the BuyBusterTitlePrefix localization key plus the
                // reward's name.
                item.RewardDesc.text = I2.Loc.ScriptLocalization.Get(LK.BuyBusterTitlePrefix+rewards[i].GetName());
        }
        grid4.Reposition();
    }
    private List<RewardItem> ConfigurateChest()
    {
            return RewardForSticker.GetReward(_centeredSticker);
    }
}
