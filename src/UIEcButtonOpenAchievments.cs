/*
 * Button logic whose DoLogic writes a debug line about opening the achievements overlay.
 */
using UnityEngine;

public class UIEcButtonOpenAchievments : MonoBehaviour, IDoLogic {
	
	
	public void DoLogic() {

		Debug.Log ("Open Native Overlay for Achiev");

	}



	void OnPlayerConnected(){

		
		
	}
	
	void CloudOnceInitializeComplete(){
		
		
	}



public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
