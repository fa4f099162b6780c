using UnityEngine;

/// <summary>
/// Marks an enum field as a set of flags, so the inspector edits it as a mask.
/// </summary>
public class EnumFlagAttribute : PropertyAttribute
{
}
