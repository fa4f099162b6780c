using System;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Points the engine's saved prefs and data at a fresh temporary folder: for the test run,
/// and anew for each game a test starts.</summary>
static class TestSetup
{
    [ModuleInitializer]
    internal static void Init()
    {
        FreshPrefs();
    }

    public static void FreshPrefs()
    {
        var dir = Path.Combine(Path.GetTempPath(), "match3-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(dir, "prefs.json"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(dir, "data"));
        UnityEngine.PlayerPrefs.Reload();
    }

    /// <summary>A start of the game with fresh prefs, level 1's tutorial done and the given prefs set first.</summary>
    public static void StartMenu(params (string key, int value)[] prefs)
    {
        FreshPrefs();
        UnityEngine.PlayerPrefs.SetInt("TutorComplite_1", 1);
        foreach (var p in prefs) UnityEngine.PlayerPrefs.SetInt(p.key, p.value);
        UnityEngine.PlayerPrefs.Save();
        Player.Game.Start();
    }
}
