/// <summary>
/// Как обычно, решил что полезен
/// </summary>
public interface IDoLogic
{
    void DoLogic();
    /// <summary>
    /// Priority is both readable and writable through the interface.
    /// </summary>
    int Priority { get; set; }
}
