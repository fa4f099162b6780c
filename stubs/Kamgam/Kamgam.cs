// Stand-in for the Kamgam asset: src (UIWindowSkillsSale.cs, UIWindowStarterPack.cs) only imports the namespace and calls none of its members.
namespace Kamgam
{
    /// <summary>Keeps the namespace present for src's `using Kamgam;`.</summary>
    internal static class NamespaceMarker { }
}
