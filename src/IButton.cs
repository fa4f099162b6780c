/// <summary>
/// Contract for objects that react to a click through a single Clicked method.
/// </summary>
public interface IButton
{
    void Clicked();
}
