/*
 * Swaps a sprite to a localized sprite name: on each language-change message, spriteName is set to
 * the translation of the spname term. The sprite defaults to the UISprite on the same object, and
 * the listener added in Awake is removed in OnDestroy.
 */
using I2.Loc;
using UnityEngine;

public class SimpleSpLoc : MonoBehaviour
{
    public UISprite SpriteToUpdate;
    public string spname;
    
    void Awake()
    {
        if (SpriteToUpdate == null)
        {
            SpriteToUpdate = gameObject.GetComponent<UISprite>();
        }
        Messenger.AddListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLanguage);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLanguage);
    }

    private void UpdateLanguage()
    {
        Debug.Log(gameObject + " _" + spname + "_" + ScriptLocalization.Get(spname) + "_");
        Debug.Log(ScriptLocalization.Get(LK.TutorialWindowHelpReturn));
        Debug.Log(ScriptLocalization.Get("imagelogo"));
        Debug.Log(ScriptLocalization.Get("logoru"));
        // Nothing is applied until the first UpdateLanguage message arrives.
        SpriteToUpdate.spriteName = ScriptLocalization.Get(spname);
    }
}
