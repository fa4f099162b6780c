/*
 * Publishes the first panel to wake as Instance; later ones leave it unchanged.
 */
using UnityEngine;

public class EffectsPanel : MonoBehaviour
{
    public static EffectsPanel Instance;
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
