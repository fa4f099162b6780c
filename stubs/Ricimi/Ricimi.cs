// Stand-in for the Ricimi UI kit: src (EcPumkinFly.cs) only imports the namespace and calls none of its members.
namespace Ricimi
{
    /// <summary>Keeps the namespace present for src's `using Ricimi;`.</summary>
    internal static class NamespaceMarker { }
}
