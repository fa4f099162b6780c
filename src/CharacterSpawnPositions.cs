/*
 * Serializable slot entry tying a character to scene transforms for itself and its shadow, plus a
 * shadow prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterSpawnPositions {
    public Characters3D CharName;
    public int Slot;
    public GameObject ShadowPref;
    public Transform CharacterSpawnPos;
    public Transform CharacterSpawnShadowPos;
}
