using UnityEngine;

/// <summary>
/// On Start, announces its buster as enabled for the tutorial unless it is Busters.Lock.
/// </summary>
public class TutorBusterController : MonoBehaviour
{
    public Busters BusterId;

    void Start()
    {
        if (BusterId != Busters.Lock)
        {
            Messenger.Broadcast(GameEvents.BusteEnableForTutorial.ToString(), BusterId);
        }
    }
}
