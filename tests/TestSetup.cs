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
}
