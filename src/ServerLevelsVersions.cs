/*
 * Serializable lists of level numbers and level hash strings, both starting empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ServerLevelsVersions
{
    public List<int> NumberLevel = new List<int>();
    public List<string> HashLevel = new List<string>();
        

}
