/*
 * On Awake, moves this object to the world position of the scene object named GOName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorMaskTransform : MonoBehaviour {

    public string GOName;
    // Use this for initialization
    void Awake()
    {
        GameObject GO = GameObject.Find(GOName);
        transform.position = GO.transform.position;
    }

}
