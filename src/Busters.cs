using System;

/// <summary>
/// Перчислитель бустеров
/// </summary>
[Serializable]
public enum Busters
{
    /// <summary>
    /// Names are part of the pref keys ("Buster_BBum"), so renaming a member loses stored counts.
    /// Lock is the zero default.
    /// </summary>
    Lock,
    BMulticolor,
    BBum,
    BBlini,
    BPanda
}
