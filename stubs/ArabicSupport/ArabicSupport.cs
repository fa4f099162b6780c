// Stand-in for the Arabic Support asset: src (EcActionParticleLine.cs, UIWindowCheckVersion.cs) only imports the namespace and calls none of its members.
namespace ArabicSupport
{
    /// <summary>Keeps the namespace present for src's `using ArabicSupport;`.</summary>
    internal static class NamespaceMarker { }
}
