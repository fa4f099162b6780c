/*
 * Button logic that, in Awake, builds _logName from the parent SimpleWindow's name, a space and
 * the object's name, or from the object's name alone when no such window is found.
 */
using UnityEngine;

public class UIEcButtonAnalytic : MonoBehaviour, IDoLogic{
	
	private string _logName;
	

	private SimpleWindow _parentWindow;

	
	void Awake() {
		
		if (string.IsNullOrEmpty(_logName)){
			GivmePath();
		}
	}
	
	private void GivmePath(){
		_parentWindow = gameObject.GetComponentInParent<SimpleWindow>();
		_logName = _parentWindow == null ? (gameObject.name) : (_parentWindow.WindowNameString + " " + gameObject.name);
		
	}
	
	public void DoLogic() {




	}
	
	
	public int PriorityOrder = 1;
	public int Priority {
		get {return PriorityOrder;}
		set {PriorityOrder = value;}
	}
}
