/// <summary>
/// Тип падения воды
/// </summary>
public enum FallType
{
    /// <summary>
    /// First is the zero value, so an unset field reads as First.
    /// </summary>
    First,
    Second,
    Third
}
