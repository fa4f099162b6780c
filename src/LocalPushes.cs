using UnityEngine;

/// <summary>
/// The device's local notifications. There is no notification service here: what it is asked is
/// logged.
/// </summary>
public class LocalPushes : MonoBehaviour
{
    public static LocalPushes Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Cancels the notice that the daily chest is ready.</summary>
    public void DeleteCloudPush()
    {
        Debug.Log("LocalPushes: cloud push deleted");
    }
}
