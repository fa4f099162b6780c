/*
 * Unity component whose Start and Update methods are empty.
 */
using UnityEngine;

public class GameStatistics : MonoBehaviour {
    void Start () {
    }

    void Update () {
    }
}
