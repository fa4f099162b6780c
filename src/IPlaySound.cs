/// <summary>
/// Игрет звук
/// </summary>
public interface IPlaySound
{
    /// <summary>
    /// Implementers play their own sound on demand.
    /// </summary>
    void PlaySound();
}
