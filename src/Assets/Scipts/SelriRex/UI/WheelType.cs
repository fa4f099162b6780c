using UnityEngine;
namespace Assets.Scipts.SelriRex.UI
{
    /// <summary>
    /// Start is 0, the free wheel that an unset field holds; the paid wheels start at 1.
    /// </summary>
    public enum WheelType
    {
        Start = 0,
        Wood = 1,
        Stone = 2,
        Gold = 3
    }
}
