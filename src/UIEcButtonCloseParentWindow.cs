/*
 * Button logic that finds the nearest SimpleWindow above it in Awake and deactivates that window
 * on click; with no such window the click has no effect.
 */
using UnityEngine;

public class UIEcButtonCloseParentWindow : MonoBehaviour, IDoLogic {
	
	private SimpleWindow _parentWindow;
	void Awake() {

		_parentWindow = gameObject.GetComponentInParent<SimpleWindow>();
		
	}
	
	public void DoLogic() {
		if (_parentWindow != null)
		{
			
				_parentWindow.DeactivateThis ();

			
		}
	}


public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
