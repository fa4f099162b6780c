using UnityEngine;

/// <summary>
/// Empty component; it has no behavior.
/// </summary>
public class StatisticsController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
