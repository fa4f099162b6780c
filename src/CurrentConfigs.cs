/*
 * An empty component whose Start and Update contain no code.
 */
using UnityEngine;


public class CurrentConfigs : MonoBehaviour {

    private void Start()
    {
    }
    void Update () {
		
	}


}
