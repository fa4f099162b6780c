/*
 * Button logic that broadcasts the chosen GameEvents value as a string with no arguments;
 * subclasses may override DoLogic.
 */
using UnityEngine;

public class UIEcButtonGameEvent : MonoBehaviour, IDoLogic{
	
	

	public GameEvents GameEvent;
	
	public virtual void DoLogic() {
		Messenger.Broadcast(GameEvent.ToString());
	}



public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
