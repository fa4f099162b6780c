/*
 * Button logic that writes a debug line and asks the application to quit.
 */
using UnityEngine;

public class UIEcButtonExitApp : MonoBehaviour, IDoLogic{
	


	
	public void DoLogic() {
		
		Debug.Log ("QUIT");

		Application.Quit ();
		
	}

public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
