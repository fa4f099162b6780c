/*
 * Button logic that broadcasts Change3DCharsQuality with the selected QualityPrefixs value to
 * listeners that set 3D character quality.
 */
using UnityEngine;
using Assets.Scripts.Match3;

public class UIEcButtonChangeQuality3D : MonoBehaviour, IDoLogic {

	public QualityPrefixs SetQulity;

	public void DoLogic() {
		
		Messenger.Broadcast<QualityPrefixs>(GameEvents.Change3DCharsQuality.ToString(), SetQulity);//change quality from 3d chars
		
	}





public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}

}
