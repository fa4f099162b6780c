/*
 * Action holding a pause length, which stays 0 until PauseTime is set.
 */
using UnityEngine;

public class EcPause : EcActionBase
{
    float _pauseTime;

    public float PauseTime
    {
        get { return _pauseTime; }
        set { _pauseTime = value; }
    }
}
