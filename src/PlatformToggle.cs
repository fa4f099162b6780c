using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one of the platform variants and toggles off the others that are set.
/// </summary>
public class PlatformToggle : MonoBehaviour
{
    public GameObject AndroidObject;
    public GameObject IosObject;
    public GameObject DefaultObject;

    public bool RunOnAwake;
    public bool RunOnEnable;
    
    void Awake()
    {
        if (RunOnAwake == false)
            return;
        
        UpdateView();
    }

    private void OnEnable()
    {
        if (RunOnEnable == false)
            return;
        
        UpdateView();
    }

    private void UpdateView()
    {
        List<GameObject> obj = new List<GameObject>();

        if (AndroidObject != null)
        {
            obj.Add(AndroidObject);
        }

        if (IosObject != null)
        {
            obj.Add(IosObject);
        }

        if (DefaultObject != null)
        {
            obj.Add(DefaultObject);
        }

        // The variant for the build platform is the element selected here.
        GameObject selected = DefaultObject;
#if UNITY_ANDROID
        selected = AndroidObject;
#elif UNITY_IOS
        selected = IosObject;
#endif
        TormenexStatic.ToogleElements(obj, selected);
    }
}
