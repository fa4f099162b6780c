/*
 * Inspector data holding a teleport id and whether this end is an entrance.
 */
using UnityEngine;

public class UITeleportSel : MonoBehaviour
{
    public int TeleportId = 0;
    public bool TeleportIn = false;
}
