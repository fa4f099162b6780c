/*
 * Button that hides its own GameObject in Awake and, when clicked, broadcasts the RestoreItems
 * purchase event.
 */
using UnityEngine;

public class UIEcButtonIOSRestore : MonoBehaviour, IDoLogic{
	
	

	void Awake(){


		gameObject.SetActive (false);

	}



	public void DoLogic() {
		Messenger.Broadcast(BuyEvents.RestoreItems.ToString());
	}


	public int PriorityOrder = 1;
	public int Priority {
		get {return PriorityOrder;}
		set {PriorityOrder = value;}
	}
}
