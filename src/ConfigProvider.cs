/*
 * A Resources asset that points to the ConfigGame instance in use.
 */
using UnityEngine;

public class ConfigProvider : ScriptableObject
{
    public ConfigGame GameConfig;
}
