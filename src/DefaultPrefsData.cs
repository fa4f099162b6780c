/*
 * Seeds first-run values into Eprefs on Awake and keeps any key that already holds a value. The
 * seeded values are full lives, no currency, level 1 reached, the base skin owned, the device's
 * unique identifier, three of each paid booster and zero charges for each skill. The Test methods
 * overwrite progress and inventory values directly, without the existing-value check.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DefaultPrefsData : MonoBehaviour
{
    private void Awake()
    {
        DefaultData();
    }


    void DefaultData()
    {
        // Uses the current cap, which already includes any stored "MaxHpIncrease".
        SetDefaultValue("HpCount",(int)CurrencyController.MaxHp()); // все значения кол-во жизней и макс. жизней
        SetDefaultValue("MoneyCount", 0); 
        
        SetDefaultValue("LevelMaxReached",1);
        
        SetDefaultValue("MashaBuySkin_" + 0, 1);
        SetDefaultValue(SK.UserKey, SystemInfo.deviceUniqueIdentifier);
        

        // Busters.Lock is not seeded; only the three priced boosters start at 3.
        SetDefaultValue("Buster_" + Busters.BBum, 3);
        SetDefaultValue("Buster_" + Busters.BBlini, 3);
        SetDefaultValue("Buster_" + Busters.BMulticolor, 3);
        
        SetDefaultValue("Skill_" + Skills.SLopata, 0);
        SetDefaultValue("Skill_" + Skills.SSvin, 0);
        SetDefaultValue("Skill_" + Skills.SKozel, 0);
        SetDefaultValue("Skill_" + Skills.SMagicWand, 0);
        SetDefaultValue("Skill_" + Skills.SPanda, 0);
        SetDefaultValue("Skill_" + Skills.SKistochka, 0);
    }


   
    


    /// <summary>
    /// -1 serves as the unset marker, so a stored -1 also counts as unset and is replaced; any
    /// other stored value is kept.
    /// </summary>
    void SetDefaultValue(string pref, int defval)
    {
        if (Eprefs.GetInt(pref,-1) == -1)
        {
            Eprefs.SetInt(pref,defval);
        }
    }
    
    /// <summary>
    /// The string version compares against "-1" in the same way.
    /// </summary>
    void SetDefaultValue(string pref, string defval)
    {
        if (Eprefs.GetString(pref,"-1") == "-1")
        {
            Eprefs.SetString(pref,defval);
        }
    }

    
    

    
    
    void TestLevelBusters()
    {
        Debug.LogWarning("TestLevelBusters");
        
        Eprefs.SetInt("Buster_" + Busters.BBum, 3);
        Eprefs.SetInt("Buster_" + Busters.BBlini, 3);
        Eprefs.SetInt("Buster_" + Busters.BMulticolor, 3);
    }
    
    void TestChapterUnlock()
    {
        Debug.LogWarning("TestChapterUnlock");
        
        Eprefs.SetInt("LevelMaxReached", 10);
        
        Eprefs.SetInt("LevelStars_" + 5, 2);
        Eprefs.SetInt("LevelStars_" + 4, 1);
        Eprefs.SetInt("LevelStars_" + 3, 3);
        Eprefs.SetInt("LevelStars_" + 8, 3);
    }
    
    void TestCurrency()
    {
        Debug.LogWarning("TestCurrency");
        
        Eprefs.GetInt("HpCount", 5);
        Eprefs.GetInt("MoneyCount", 0);

    }




    public void TestSkillAdd()
    {
        Debug.LogWarning("TestSkillAdd");

        Eprefs.SetInt("Skill_" + Skills.SLopata, 1);
        Eprefs.SetInt("Skill_" + Skills.SSvin, 3);
        Eprefs.SetInt("Skill_" + Skills.SKozel, 3);
        Eprefs.SetInt("Skill_" + Skills.SMagicWand, 3);
        Eprefs.SetInt("Skill_" + Skills.SPanda, 3);
        Eprefs.SetInt("Skill_" + Skills.SKistochka, 11);
    }
}
