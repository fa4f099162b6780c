/*
 * Works like the plain open-window button, but skips opening the stars window once level 100 has
 * any saved stars.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIEcButtonOpenWindowFullVers : MonoBehaviour, IDoLogic {
	public WindowNames WindowToActivate;
	public string AlternativeStringName;

	
	public void DoLogic() {
			

		// Any star count above zero on level 100 blocks only StarsWindow; other windows still
		// open.
		if (Eprefs.GetInt("LevelStars_100",0)>0 && WindowToActivate==WindowNames.StarsWindow){
			return;
		}



		if (this.enabled){

			
			if (WindowToActivate!=WindowNames.None)
			{
				WindowManager.instance.OpenWindow(WindowToActivate);
			}
			else
			{
				WindowManager.instance.OpenWindow(AlternativeStringName);
			}
			
		}
	}



public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
