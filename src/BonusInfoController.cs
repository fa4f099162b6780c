using UnityEngine;

/// <summary>
/// A bonus card of the continue window: its animation objects are switched on when the bonus is
/// given.
/// </summary>
public class BonusInfoController : MonoBehaviour
{
    public GameObject[] Animations = new GameObject[0];

    public void ActivateAnimations()
    {
        foreach (var animation in Animations)
        {
            NGUITools.SetActive(animation, true);
        }
    }
}
