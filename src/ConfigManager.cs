/*
 * Loads the ConfigProvider asset from Resources on the first GetConfig call and keeps its
 * ConfigGame in a static field for every later call.
 */
using UnityEngine;


public class ConfigManager : MonoBehaviour
{
    public const string DefaultGameConfigName = "ConfigProvider";

    private static ConfigGame _gameConfig;

    public static ConfigGame GetConfig()
    {
        if (_gameConfig == null)
        {
            var container = (ConfigProvider)Resources.Load(DefaultGameConfigName, typeof(ConfigProvider));
            _gameConfig = container.GameConfig;
        }
        return _gameConfig;
    }
}
