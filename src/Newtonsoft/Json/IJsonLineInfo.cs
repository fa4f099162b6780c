/*
 * Gives a line number and position, with HasLineInfo reporting whether they are available.
 */
namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }
        int LinePosition { get; }
    }
}
