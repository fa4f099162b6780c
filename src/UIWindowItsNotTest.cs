/*
 * Handles admin approval. On Init, if admin mode is on but the device is not approved, it fetches
 * a key list from ApiDevices and appends it to ApprovedDivices. If the device is still unapproved
 * after that, the window activates itself. On activation, the input shows the stored UserKey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIWindowItsNotTest : SimpleWindow {
	public UIInput Input;
	private ConfigGame _c;
	
	protected override void Init ()
	{
		
		base.Init ();
		
		
		_c = ConfigManager.GetConfig ();
		
		if (_c.Adminka && !_c.AdminIsApproved())
			StartCoroutine (CheckServerKeys ());
	}
	
	IEnumerator CheckServerKeys(){
		var www = new WWW (_c.ApiDevices);
		
		yield return www;
		// On a request error, the list is left unchanged and the approval check below still runs.
		if (www.error == null) {
			var result =  SelriRex.SerializeProxy.DeserializeObject<List<string>> (www.text);
			foreach (var k in result) {
				Debug.Log("key "+ k);
			}
			_c.ApprovedDivices.AddRange(result);
		}


		if(!_c.AdminIsApproved())
			ActivateThis(false);

	}
	
	
	protected override void CutsomActivate ()
	{
		base.CutsomActivate ();
		
		Input.value = Eprefs.GetString (SK.UserKey, string.Empty);
		
	}
}
