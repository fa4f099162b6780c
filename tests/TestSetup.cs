using System;
using System.IO;
using System.Runtime.CompilerServices;

/// <summary>Points the engine's saved prefs and data at a fresh temporary folder for the test run.</summary>
static class TestSetup
{
    [ModuleInitializer]
    internal static void Init()
    {
        var dir = Path.Combine(Path.GetTempPath(), "match3-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(dir, "prefs.json"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", Path.Combine(dir, "data"));
    }
}
