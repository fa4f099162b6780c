/*
 * MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;

public class UITurnLabel : MonoBehaviour {

	void Start ()
	{
	    
	}
	
	void Update ()
	{
	
	}
}
