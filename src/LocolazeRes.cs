/*
 * Survives scene loads. When Russian is not found, it empties the localization source list,
 * rebuilds it with UpdateSources and logs the result.
 */
using UnityEngine;

public class LocolazeRes : MonoBehaviour
{



    void Awake()
    {
        DontDestroyOnLoad(this);
         if (!I2.Loc.LocalizationManager.HasLanguage("Russian",true,true))
        {
            I2.Loc.LocalizationManager.Sources = new System.Collections.Generic.List<I2.Loc.LanguageSource>();
            var k  = I2.Loc.LocalizationManager.UpdateSources();
            Debug.Log("UpdateSources " + k);
            Debug.LogError("BAD LOCO GLITCH");
        }

    }



}
