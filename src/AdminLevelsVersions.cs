/*
 * Serializable settings: a version number, a flag, a start and end level pair, and a list of level
 * text assets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AdminLevelsVersions
{
    public int VersionApi;
    public bool UseCurrentLevels;
    public int CurrentLvlStart;
    public int CurrentLvlEnd;
    public List<TextAsset> CustomLevelList;
        

}
