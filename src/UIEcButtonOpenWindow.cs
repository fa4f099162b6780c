/*
 * Button logic that opens WindowToActivate, or the window named by AlternativeStringName when the
 * enum is None; a disabled component opens nothing.
 */
using UnityEngine;

public class UIEcButtonOpenWindow : MonoBehaviour, IDoLogic {
	public WindowNames WindowToActivate;
	public string AlternativeStringName;

	
	public void DoLogic() {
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
