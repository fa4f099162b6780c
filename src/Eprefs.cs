using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The game's saved data: ObscuredPrefs under the same keys, with the updates the game needs.
/// </summary>
public static class Eprefs
{
    public static int GetInt(string key, int defaultValue = 0) { return ObscuredPrefs.GetInt(key, defaultValue); }
    public static void SetInt(string key, int value) { ObscuredPrefs.SetInt(key, value); }

    /// <summary>Adds delta to the stored value (0 when absent) and returns the new value.</summary>
    public static int UpdateInt(string key, int delta)
    {
        var value = GetInt(key) + delta;
        SetInt(key, value);
        return value;
    }

    public static bool GetBool(string key, bool defaultValue = false) { return ObscuredPrefs.GetBool(key, defaultValue); }
    public static void SetBool(string key, bool value) { ObscuredPrefs.SetBool(key, value); }

    /// <summary>Flips the stored flag (false when absent) and returns the new value.</summary>
    public static bool InvertBool(string key)
    {
        var value = !GetBool(key);
        SetBool(key, value);
        return value;
    }

    public static string GetString(string key, string defaultValue = "") { return ObscuredPrefs.GetString(key, defaultValue); }
    public static void SetString(string key, string value) { ObscuredPrefs.SetString(key, value); }

    public static void Save() { ObscuredPrefs.Save(); }
    public static void DeleteAll() { ObscuredPrefs.DeleteAll(); }
}
