/*
 * Shows or hides a linked camera's GameObject when a CameraToggle message names this component's
 * CameraNames value; messages for other names are ignored.
 */
using UnityEngine;

public class UICameraToggle : MonoBehaviour
{
    public CameraNames Name;
    public Camera LinkToCamera;
    private float _depth;

    void Awake()
    {
        _depth = LinkToCamera.depth;
        Messenger.AddListener<CameraNames, bool>(GameEvents.CameraToggle.ToString(), Toggle);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<CameraNames, bool>(GameEvents.CameraToggle.ToString(), Toggle);
    }
    
    void Toggle(CameraNames arg1, bool arg2)
    {
        if (arg1 != Name)
            return;

        LinkToCamera.gameObject.SetActive(arg2);
    }
}
