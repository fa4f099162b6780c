/*
 * Shows one sticker as a profile avatar choice, with a check mark when the saved profile sticker
 * equals its type. While enabled, it listens for UpdateProfiles to rebuild itself and for
 * UpdateCheckIconProfiles to clear its mark. SetAvatar broadcasts the clear message to every
 * listening entry and then marks itself.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using DG.Tweening;

public class StickerInfoProfile : MonoBehaviour {

    public StickerType Type;
    public GameObject Selected;
    public bool ThisSelected = false;
    public UISprite StickerSprite;

    void OnEnable()
    {
        Messenger.AddListener(GameEvents.UpdateProfiles.ToString(),Configurate);
        Messenger.AddListener(GameEvents.UpdateCheckIconProfiles.ToString(), DisableCheck);
    }
    void OnDisable()
    {
        Messenger.RemoveListener(GameEvents.UpdateProfiles.ToString(), Configurate);
        Messenger.RemoveListener(GameEvents.UpdateCheckIconProfiles.ToString(), DisableCheck);
    }

    void Awake()
    {
        ThisSelected = ((int)Eprefs.GetInt(SK.CurrentChoosedStickerinProfile, 0) == (int)Type) ? true : false;
        
        Configurate();
    }

    public void Configurate()
    {
        StickerSprite.spriteName = Type.ToString();
        StickerSprite.GetComponent<StickerIconController>().SetSticker(Type);


        ThisSelected = ((int)Eprefs.GetInt(SK.CurrentChoosedStickerinProfile, 0) == (int)Type) ? true : false;
        NGUITools.SetActive(Selected, ThisSelected);
    }

    public void SetAvatar()
    {
        // Broadcasting first clears the mark on every enabled entry, this one included. The next
        // line then sets this entry's mark again.
        Messenger.Broadcast(GameEvents.UpdateCheckIconProfiles.ToString());
        NGUITools.SetActive(Selected, true);
    }

    public void DisableCheck()
    {
        NGUITools.SetActive(Selected, false);
    }
}
