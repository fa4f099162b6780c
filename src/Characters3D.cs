using System;

/// <summary>
/// Перечислитель 3д моделей игроков
/// </summary>
[Serializable]
public enum Characters3D
{
    /// <summary>
    /// None is the zero default. As a serialized enum, its members are stored by number, so
    /// reordering changes saved data.
    /// </summary>
    None,
    Masha,
    Banka,
    Ezik,
    Zayac,
    Pig,
    Panda,
    Belka,
    Dasha,
    Penguin,
    Dog,
    Kozel,
    Placeholder7,
    Placeholder8
}
