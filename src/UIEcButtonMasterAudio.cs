/*
 * Button logic that plays a MasterAudio sound named after SoundName, or the free text in
 * SoundNameString when SoundName is USEFromSTRING.
 */
using UnityEngine;
using Assets.Scripts.Match3;
using DarkTonic.MasterAudio;

public class UIEcButtonMasterAudio : MonoBehaviour, IDoLogic{
	public SoundNames SoundName;
	public string SoundNameString;
	

	
	
	public void DoLogic() {

		MasterAudio.PlaySound(SoundName==SoundNames.USEFromSTRING?SoundNameString:SoundName.ToString());

		
	}

public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
