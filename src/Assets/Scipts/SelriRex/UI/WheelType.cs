using UnityEngine;
namespace Assets.Scipts.SelriRex.UI
{
    /// <summary>
    /// Starts at 1, so an unset field holds 0, which names no wheel.
    /// </summary>
    public enum WheelType
    {
        Wood = 1,
        Stone = 2,
        Gold = 3
    }
}
