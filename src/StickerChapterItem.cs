/*
 * Marks an uncollected sticker on the chapter screen. On Awake it takes its unlock threshold from
 * the sticker collection window. Once the player's max level passes that threshold, it stores its
 * type as the active sticker and hands itself to the sticker popup. Animated flies it toward the
 * collection button, and AnimationEnded records it as collected.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class StickerChapterItem : MonoBehaviour
{
    public int UnlockCount;
    public StickerType Type;
    public GameObject StickerOnChap;
    public TweenTransform Tween;
    // Use this for initialization
    void Awake()
    {
        // The UnlockCount set in the inspector is overwritten here by the collection window's
        // value.
        var window = WindowManager.instance.GetWindowByName(WindowNames.StickersCollection) as UIStickerCollectionWindow;
        UnlockCount = window.GetUnlockCountForSticker(Type);

        CheckAnimate();
    }

    public void CheckAnimate()
    {
        bool isStickerCollected= Eprefs.GetBool(SK.StickerCollected + Type.ToString(), false);
        
        // True when the sticker has not been collected yet.
        if (!isStickerCollected == true)
        {
            NGUITools.SetActive(StickerOnChap, true);
            // The comparison is strict: a threshold of 10 needs a max level of at least 11.
            if (Eprefs.GetInt(SK.LevelMaxReached,0) > UnlockCount)
            {
                Eprefs.SetInt(SK.StickerActive, (int)Type);

                var popUp = WindowManager.instance.GetWindowByName(WindowNames.StickerPopUpWindow) as UIStickerPopUpWindow;
                popUp.SetImage(Type, this);
                popUp.ActivateThis(false);
            }
        }
        else
        {
            NGUITools.SetActive(StickerOnChap,false);
            // Disabling the collider stops OnClick for stickers that are already collected.
            this.GetComponent<BoxCollider>().enabled = false;
        }
        
    }

    public void Animated()
    {
        var loader = WindowManager.instance.GetWindowByName(WindowNames.ChapterSelect) as MenuChapterLoader;
        Tween.to = loader.StickerCollectionButton;
        Tween.enabled = true;
    }

    public void AnimationEnded()
    {
        NGUITools.SetActive(StickerOnChap,false);
        // Saving this flag sends later CheckAnimate calls down the collected branch.
        Eprefs.SetBool(SK.StickerCollected + Type.ToString(), true);

        var window = WindowManager.instance.GetWindowByName(WindowNames.StickersCollection) as UIStickerCollectionWindow;
        window.SetNewSticker(Type);
        MasterAudio.PlaySound(SoundNames.SWand.ToString());
    }

    void OnClick()
    {
        var window = WindowManager.instance.GetWindowByName(WindowNames.StickersCollection) as UIStickerCollectionWindow;
        window.SetCustomActivate(Type);
    }


}
