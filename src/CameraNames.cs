/// <summary>
/// Перечислитель камер
/// </summary>
public enum CameraNames
{
    /// <summary>
    /// Основная NGUI
    /// </summary>
    MainNGUI=1,
    /// <summary>
    /// второстепенная NGUI
    /// </summary>
    SecondNGUI = 2,
    /// <summary>
    /// NGUI маске 
    /// </summary>
    MaskNGUI=3,
    /// <summary>
    /// Камера партиклов
    /// </summary>
    Particles=4,
    /// <summary>
    /// Камера 3Д объектов
    /// </summary>
    Model3D=5,

    /// <summary>
    /// Заглушка для плейсхолдеров, когда нет гема на поле
    /// </summary>
    NoGemMask = 6
}
