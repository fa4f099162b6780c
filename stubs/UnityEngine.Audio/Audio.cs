// Stand-in for the Unity engine's audio module (UnityEngine.Audio): src (GemMono.cs) only imports the namespace and calls none of its members.
namespace UnityEngine.Audio
{
    /// <summary>Keeps the namespace present for src's `using UnityEngine.Audio;`.</summary>
    internal static class NamespaceMarker { }
}
