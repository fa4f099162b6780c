/// <summary>
/// Тип уничтожения гема
/// </summary>
public enum GemTypeDestroy
{
    /// <summary>
    /// Base is the zero value and so the default destroy type.
    /// </summary>
    Base,
    Line,
    MultiColor,
    AutoDestroy
}
