/*
 * Button logic that reads the game config once in Awake and keeps it in _curConf.
 */
using UnityEngine;
using Assets.Scripts.Ui.Windows;

public class UIEcButtonUpdateGame : MonoBehaviour, IDoLogic {
	private ConfigGame _curConf;



	
	void Awake(){
		
		_curConf=ConfigManager.GetConfig();
	}
	
	public void DoLogic() {
		

		if (this.enabled){

		}
		
	}

public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
