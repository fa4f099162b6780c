/*
 * Shows one entry in the sticker collection. It draws the sticker through StikerSprite, tints it
 * grey while locked, and toggles the Enabled and Disable objects. Unlocking uses the same strict
 * max-level check as the chapter stickers. Animate plays the unlock effect, fading the sprites
 * from grey to white. The static helpers map the active sticker type to a gem colour.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using DG.Tweening;
using System;

[Serializable]
public class StickerInfo
{
    public int UnlockCount;
    public StickerType TypeOfSticker;
    public string Description;
}
public class StickerInfoView : MonoBehaviour {

    public StickerIconController StikerSprite;
    public StickerInfo Info;
    public GameObject Enabled;
    public GameObject Disable;

    public static StickerType GetActiveStickerType()
    {
        // Read through ObscuredPrefs. The stored int is cast straight to StickerType.
        return (StickerType)ObscuredPrefs.GetInt(SK.StickerActive);
    }

    public static GemColor GetGemColorByStickerType()
    {
        return GetGemColorByStickerType(GetActiveStickerType());    
    }

    /// <summary>
    /// Types without a case fall to default and get Color1. For example, kartoshka gives Color5 and
    /// limon gives Color3.
    /// </summary>
    public static GemColor GetGemColorByStickerType(StickerType value)
    {
        Debug.Log("cur: " + value);
        switch (value)
        {

            default:
                return GemColor.Color1;
                

            case StickerType.kartoshka: return GemColor.Color5;
            case StickerType.klubnika: return GemColor.Color4;
            case StickerType.yabloko: return GemColor.Color4;
            case StickerType.chernika: return GemColor.Color6;
            case StickerType.vishnya: return GemColor.Color4;
            case StickerType.morkov: return GemColor.Color4;
            case StickerType.vinograd: return GemColor.Color2;
            case StickerType.baklajan: return GemColor.Color1;
            case StickerType.grusha: return GemColor.Color1;
            case StickerType.pomidor: return GemColor.Color4;

            case StickerType.apelsin: return GemColor.Color4;
            case StickerType.lukrepchat: return GemColor.Color1;
            case StickerType.lukporey: return GemColor.Color2;
            case StickerType.tikva: return GemColor.Color4;
            case StickerType.brokkoli: return GemColor.Color2;
            case StickerType.kapusta: return GemColor.Color2;
            case StickerType.ogurec: return GemColor.Color2;
            case StickerType.limon: return GemColor.Color3;
            case StickerType.kiwi: return GemColor.Color5;
            case StickerType.bolgarskiiperec: return GemColor.Color3;

            case StickerType.ananas: return GemColor.Color4;
            case StickerType.mango: return GemColor.Color2;
            case StickerType.arbuz: return GemColor.Color2;
            case StickerType.banan: return GemColor.Color3;
        }
    }


    public void SetView(StickerInfo info)
    {
        Info = info;
        

        if (CheckUnlocked())
        {
            StikerSprite.SetSticker(Info.TypeOfSticker);
        }
        else
        {
            // Both branches build the sticker. The locked branch also resets the scale and tints
            // every child sprite grey.
            StikerSprite.SetSticker(Info.TypeOfSticker);
            gameObject.transform.localScale = Vector3.one;
            var stickerAnimation = GetComponentInChildren<StickerIconController>();
            var sprites = stickerAnimation.CurrentSticker.GetComponentsInChildren<UISprite>();
            foreach (var t in sprites)
            {
                t.color = Color.gray;
            }
        }

        // CheckUnlocked reads the prefs again on each call.
        NGUITools.SetActive(Enabled,CheckUnlocked());
        NGUITools.SetActive(Disable,!CheckUnlocked());
    }

    public void Centered(bool centered)
    {
        if (centered)
        {
            gameObject.transform.localScale = new Vector3(1.5f,1.5f,0);
        }
        else
        {
            gameObject.transform.localScale = Vector3.one;
        }
    }

    public bool CheckUnlocked()
    {
        // The comparison is strict: an UnlockCount of 5 unlocks at a max level of 6.
        if (Eprefs.GetInt(SK.LevelMaxReached, 0) > Info.UnlockCount)
            return true;
        else
            return false;
    }

    public void Animate()
    {
        NGUITools.SetActive(Enabled, true);
        Enabled.GetComponent<TweenScale>().enabled = true;
        // Invoke looks the method up by name, so renaming TweenColorAnimate stops this call.
        Invoke("TweenColorAnimate", 0.1f);
    }

    private void TweenColorAnimate()
    {
        var sprites = StikerSprite.CurrentSticker.GetComponentsInChildren<UISprite>();
        foreach (var col in sprites)
        {
            // The getter forces the sprite to grey, so each tween starts from grey and reaches
            // white after 2 seconds.
            DOTween.To(() => { col.color = Color.gray; return Color.gray; }, x => col.color = x, Color.white, 2f)
            .Play();
        }
    }
}
