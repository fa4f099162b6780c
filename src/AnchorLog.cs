/// <summary>
/// Якорь для лога
/// </summary>
public enum AnchorLog
{
    /// <summary>
    /// В начале экрана
    /// </summary>
    Top,
    /// <summary>
    /// В конце экрана
    /// </summary>
    Bottom
}
