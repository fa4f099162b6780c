using System;

// Информация о координаью
[Serializable]
public struct MyLocationInfo
{
    // Координаты
    public float latitude;
    /// <summary>
    /// Single-precision floats, latitude first, then longitude.
    /// </summary>
    public float longitude;
}
