/*
 * Keeps a single animated sticker child under this object, built from the Prefabs entry whose type
 * matches Info and scaled to Scale.
 */
using UnityEngine;
using System;

[Serializable]
public class StickerAnimatePrefab
{
    public GameObject prefab;
    public StickerType type;
}

public class StickerIconController : MonoBehaviour {


    public StickerType Info;
    public StickerAnimatePrefab[] Prefabs;
    public GameObject CurrentSticker;

    public Vector3 Scale;

    public void SetSticker(StickerType type)
    {
        Info = type;
        CreateAnimateStick();
    }
    void CreateAnimateStick()
    {
        // The previous child is destroyed first, so only one sticker shows at a time.
        if (CurrentSticker != null)
            NGUITools.Destroy(CurrentSticker);
        CurrentSticker = NGUITools.AddChild(gameObject, GetPrefab());
        CurrentSticker.transform.localScale = Scale;


    }
    /// <summary>
    /// Returns the first matching entry, or null when no entry has this type.
    /// </summary>
    GameObject GetPrefab()
    {
        foreach(StickerAnimatePrefab p in Prefabs)
        {
            if(Info == p.type)
            {
                return p.prefab;
            }
        }
        return null;
    }
}
