/*
 * Profile window where the player picks a sticker avatar from a centring grid and edits a display
 * name, then saves both to prefs. On activation it subscribes Centered to the grid's
 * UICenterOnChild.onCenter. After a short delay it centres on the child whose StickerInfoProfile
 * is marked selected. Every centring runs Centered, which first updates the arrows and
 * CurrentIconIndex through SetupArrows, then tints the centred sticker white and all others gray,
 * and records its type in CurrentType. Next and Prev step one child away from CurrentIconIndex.
 * Save writes CurrentType and the name, broadcasts UpdateProfiles and closes the window.
 */
using UnityEngine;using System.Collections;

public class UIProfileWindow : SimpleWindow
{
    public UIGrid StickersViewGrid;
    public GameObject LeftArrow;
    public GameObject RightArrow;
    public StickerType CurrentType;
    public UILabel Name;
    public UIInput NameInput;
    public int CurrentIconIndex;
    /// <summary>
    /// The onCenter handler is added here and removed in CutsomDeActivate, so repeated openings do
    /// not stack subscriptions.
    /// </summary>
    protected override void CutsomActivate()
    {
        StickersViewGrid.GetComponent<UICenterOnChild>().onCenter += Centered;
        // Initialization runs 0.1 seconds later through Invoke by name, so the string must keep
        // matching the method name Initizlize.
        Invoke("Initizlize",0.1f);
    }
    protected override void CutsomDeActivate()
    {
        StickersViewGrid.GetComponent<UICenterOnChild>().onCenter -= Centered;
    }
    void  Initizlize()
    {
        var count = 0;
        foreach (Transform o in StickersViewGrid.GetChildList())
        {
            // For the selected child, Centered is also called directly, so the tints and arrows
            // are applied here without waiting on onCenter. Unselected children get DisableCheck
            // instead.
            if (o.GetComponent<StickerInfoProfile>().ThisSelected)
            {
                StickersViewGrid.GetComponent<UICenterOnChild>().CenterOn(o);
                o.GetComponent<StickerInfoProfile>().Configurate();
                Centered(o.gameObject);
            }
            else
            {
                o.GetComponent<StickerInfoProfile>().DisableCheck();
            }
            count++;
        }
        // If no name is stored, a fixed default is written to prefs. The label keeps the empty
        // text read just before, and the input is seeded from that label.
        Name.text = Eprefs.GetString(SK.UserNameForTop, string.Empty);
        if(Name.text == string.Empty)
            Eprefs.SetString(SK.UserNameForTop, "Компот");
        Name.GetComponent<UIInput>().value = Name.text;
    }

    public void SubmitName()
    {
    }

    void CenteredCurrentAvatar(int index)
    {
    }

    void Update()
    {
        // While the input is unfocused and empty, the label is reset to the stored name every
        // frame. Clearing the field and leaving it therefore shows the saved name again.
        if (!NameInput.isSelected)
        {
            if (NameInput.value.Length == 0)
            {
                Name.text = Eprefs.GetString(SK.UserNameForTop, string.Empty);
            }
        }
    }
    void Centered(GameObject centered)
    {
        SetupArrows(centered);
        foreach (Transform o in StickersViewGrid.GetChildList())
        {
            var starInfo = o.GetComponent<StickerInfoProfile>();
            // Matching is by component reference. Each child needs a StickerInfoProfile and a
            // child StickerIconController with CurrentSticker set, or these lookups dereference
            // null.
            if (starInfo == centered.GetComponent<StickerInfoProfile>())
            {
                CurrentType = starInfo.Type;
                starInfo.StickerSprite.color = Color.white;
                var curIcon = starInfo.GetComponentInChildren<StickerIconController>();
                UISprite[] side = curIcon.CurrentSticker.GetComponentsInChildren<UISprite>();
                foreach (UISprite col in side)
                {
                    col.color = Color.white;
                }
            }
            else
            {
                starInfo.StickerSprite.color = Color.gray;
                var curIcon = starInfo.GetComponentInChildren<StickerIconController>();
                UISprite[] side = curIcon.CurrentSticker.GetComponentsInChildren<UISprite>();
                foreach (UISprite col in side)
                {
                    col.color = Color.gray;
                }
            }
        }
    }

    public void Save()
    {
        // CurrentType is stored as its integer enum value, and the label text (not
        // NameInput.value) is the name that gets saved.
        Eprefs.SetInt(SK.CurrentChoosedStickerinProfile, (int)CurrentType);
        Eprefs.SetString(SK.UserNameForTop, Name.text);
        Messenger.Broadcast(GameEvents.UpdateProfiles.ToString());
        DeactivateThis();
    }

    public void Next()
    {
        // Steps to the child right of CurrentIconIndex. SetupArrows hides the right arrow when the
        // last child is centred.
        Transform next = StickersViewGrid.GetChild(CurrentIconIndex+1);
        StickersViewGrid.GetComponent<UICenterOnChild>().CenterOn(next);

    }

    public void Prev()
    {
        // Steps to the child left of CurrentIconIndex. SetupArrows hides the left arrow when child
        // 0 is centred.
        Transform next = StickersViewGrid.GetChild(CurrentIconIndex - 1);
        StickersViewGrid.GetComponent<UICenterOnChild>().CenterOn(next);
    }

    /// <summary>
    /// Counts grid children until it reaches the centred one. Index 0 hides the left arrow, the
    /// last index hides the right arrow, and any index in between shows both. Example: with 5
    /// children, centring the fourth gives count 3, so both arrows show and CurrentIconIndex
    /// becomes 3. If no child matches, nothing changes.
    /// </summary>
    void SetupArrows(GameObject cent)
    {
        var count = 0;
        foreach (Transform o in StickersViewGrid.GetChildList())
        {
            var starInfo = o.GetComponent<StickerInfoProfile>();
            if (starInfo == cent.GetComponent<StickerInfoProfile>())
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
}
