/*
 * Button logic that starts loading SceneName asynchronously; its default priority of 10 puts it
 * after actions left at 1.
 */
using UnityEngine;

public class UIEcButtonLoadScene : MonoBehaviour, IDoLogic{
	public SceneNames SceneName;

	public void DoLogic() {
		
		
		WindowManager.instance.LoadSceneAsync(SceneName,0);
		
	}

public int PriorityOrder = 10;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
