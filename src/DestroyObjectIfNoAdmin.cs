/*
 * Destroys its GameObject in Awake unless the config approves admin mode.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class DestroyObjectIfNoAdmin : MonoBehaviour
{
    private void Awake()
    {
        if (!ConfigManager.GetConfig().AdminIsApproved())
            Destroy(gameObject);
    }
}
