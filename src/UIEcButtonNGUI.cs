/*
 * Forwards NGUI OnClick to an IButton found on the same object in Awake.
 */
using UnityEngine;

public class UIEcButtonNGUI : MonoBehaviour {
	private IButton _button;
	void Awake() {
		
		_button=this.As<IButton>(false);
		if (_button == null) {
			Debug.LogError ("Not Found implementation IButton "+gameObject);
		}
	}
	
	void OnClick(){
		_button.Clicked ();
		
	}
}
