/*
 * Popup that shows a sticker's icon and localized name, and notifies the chapter item it was
 * opened for when its animation finishes.
 */
using UnityEngine;

public class UIStickerPopUpWindow : SimpleWindow
{
    public UISprite StickerSprite;
    public UILabel StickerName;
    public StickerChapterItem Item;
    public StickerIconController Icon;
    public void SetImage(StickerType type,StickerChapterItem item)
    {
        Icon.SetSticker(type);
        StickerName.text = I2.Loc.ScriptLocalization.Get(LK.StickerCollectionName_ + type.ToString());
        Item = item;
    }
    public void Animate()
    {
        // With no item set, the animation end notifies nobody.
        if (Item != null)
        {
            Item.AnimationEnded();
        }
    }
}
