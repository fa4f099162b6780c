/*
 * Button logic that logs an ExitFromLevel analytics event with the current level and turn number
 * from GameLoader. Awake also builds _logName from the parent window's name and the object's name.
 */
using UnityEngine;
using Assets.Scripts.Match3;

public class UIEcButtonExit : MonoBehaviour, IDoLogic{
	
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

	
		// Both values are read at click time, so they describe the level being left.
		AnalyticController.Instance.LogEvent(AnalyticEvents.ExitFromLevel.ToString(), new System.Collections.Generic.Dictionary<string, string>()
		                                     {{"lvl",GameLoader.Instance.Level.ToString()},{"turn",GameLoader.Instance.CurGC.CurrentTurn.ToString()}});

	}


	public int PriorityOrder = 1;
	public int Priority {
		get {return PriorityOrder;}
		set {PriorityOrder = value;}
	}
}
