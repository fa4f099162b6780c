/*
 * Shows one tab page of the debug panel, holding the dynamic buttons added by RegisterNewButton
 * and the admin messages received over Messenger. While enabled, it listens for AdminMessage (key,
 * text) and AdminMessageClear. Messages are stored by integer key, and the label shows their texts
 * joined in ascending key order. On Init, the tab registers itself with the parent panel only when
 * the config approves admin and UIW is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWindowDebugTab : UIWindowAdmins {

	public GameObject ButtonPref;
	public UIGrid GridButtons;
	public UILabel LabelDescriptionText;
	public UILabel LabelOutMessageText;
	public UIWindowDebug UIW;
	Dictionary<int, string> _adminMessages = new Dictionary<int, string>();


	override protected void Init(){
		
		base.Init ();
		var conf =ConfigManager.GetConfig ();
		
		// When admin is not approved, the tab neither registers itself nor runs NameReWrite.
		if(!conf.AdminIsApproved())
			return;
		
		
		if( UIW!=null)
			UIW.RegisterWindow (this);
		
		NameReWrite ();
		
	}
	protected override void OnEnable ()
	{
		// Messages are dropped on every enable and on every disable, so a reopened tab starts
		// empty.
		ClearMessages ();
		base.OnEnable ();
		Messenger.AddListener<int,string> (GameEvents.AdminMessage.ToString (), SetMessage);
		Messenger.AddListener(GameEvents.AdminMessageClear.ToString(), ClearMessages);
	}
	protected override void OnDisable ()
	{
		ClearMessages ();
		base.OnDisable ();
		Messenger.RemoveListener<int,string> (GameEvents.AdminMessage.ToString (), SetMessage);
		Messenger.RemoveListener(GameEvents.AdminMessageClear.ToString(), ClearMessages);
	}

	void ClearMessages(){
		_adminMessages = new Dictionary<int, string>();
	}

	void SetMessage(int key, string m){
		// Messages that arrive while the window is inactive are discarded, not queued.
		if (!IsActive)
			return;
		
		// A repeated key replaces its earlier text. For example, keys 2:"b" then 1:"a" render as
		// "ab".
		_adminMessages [key] = m;
		LabelOutMessageText.text = FromatMessage ();
	}

	string FromatMessage(){
		var st = string.Empty;
		
		var keys = _adminMessages.Keys.ToList ();
		keys.Sort ();
		foreach (var k in keys) {
			st += _adminMessages[k];
		}
		
		return st;
	}

	public void RegisterNewButton(string textOnButton, string description, Action method){
		var go = TormenexStatic.InstantiateInParent(ButtonPref,GridButtons.transform);
		go.name = textOnButton;
		
		var button = go.GetComponent<UIButtonDebugDynamic> ();
		
		GridButtons.repositionNow = true;
		
		// If the prefab lacks UIButtonDebugDynamic, Setup is skipped, but the named object still
		// stays in the grid.
		if (button != null)
			button.Setup(LabelDescriptionText,textOnButton,description,method);

	}


}
