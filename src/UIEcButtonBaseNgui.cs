/*
 * NGUI variant that turns OnClick into Clicked and turns the collider off while locked.
 */
using UnityEngine;

public class UIEcButtonBaseNgui : UIEcButtonBase{


	void OnClick(){

		Clicked ();
	}
	
	public override void Lock(bool state){
	
		base.Lock (state);
		
		GetComponent<Collider>().enabled = !state;
		
		
		
	}

}
