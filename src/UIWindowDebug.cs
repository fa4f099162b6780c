/*
 * Builds a tabbed debug panel at runtime, where each tab name maps to one UIWindowDebugTab window
 * and one tab button in GridTabs. RegisterNewButton creates the tab window on first use through
 * CreateWindow. CreateWindow instantiates the window beside this one and adds its button through
 * CreateNewTab. Tab windows that already exist join through RegisterWindow. Activating this window
 * opens the first registered tab, and deactivating it closes that tab's group.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UIWindowDebug: UIWindowAdmins {

	public GameObject ButtonTabPref;
	public GameObject TabWindowPref;

	public UIGrid GridTabs;
	/// <summary>
	/// Keyed by tab name. CreateWindow adds a name only once, while RegisterWindow writes its entry
	/// without a check and always adds a tab button.
	/// </summary>
	Dictionary<string, UIWindowDebugTab> _tabsObjects = new Dictionary<string, UIWindowDebugTab> ();

	override protected void CutsomActivate ()
	{
		base.CutsomActivate ();
		// Dictionary enumeration order is not defined, so the "first" tab is whichever key comes
		// first. With no tabs, nothing opens.
		var fitstKey = _tabsObjects.Keys.FirstOrDefault();
		if (fitstKey != null) {
			WindowManager.instance.OpenWindow (_tabsObjects [fitstKey].WindowNameString);
		}
	}

	override protected void CutsomDeActivate ()
	{
		base.CutsomDeActivate ();
		var fitstKey = _tabsObjects.Keys.FirstOrDefault();
		if (fitstKey != null) {
			WindowManager.instance.CloseGroup (_tabsObjects [fitstKey].GroupID);
		}
	}

	public void RegisterNewButton(string tabName, string textOnButton, string description, Action method){
		if(!_tabsObjects.ContainsKey(tabName)){
			CreateWindow(tabName);
		}


		_tabsObjects [tabName].RegisterNewButton (textOnButton, description, method);

	}


	void CreateNewTab(string tabName){
		var newButTab =  TormenexStatic.InstantiateInParent (ButtonTabPref, GridTabs.transform);
		newButTab.name = tabName;
		var btnComp = newButTab.GetComponent<UIButtonWindowActivate> ();
		// The tab name is stored on the button as AlternativeStringName, the same string that
		// CreateWindow sets as the window's WindowNameString.
		btnComp.AlternativeStringName = tabName;
		var lbl = newButTab.GetComponentInChildren <UILabel> ();
		lbl.text = tabName;
		GridTabs.repositionNow = true;

	}

	public void CreateWindow(string winName){
		if(_tabsObjects.ContainsKey(winName))
			return;

		// The window is parented under this window's parent, so it sits beside this window rather
		// than inside it.
		var newWin = TormenexStatic.InstantiateInParent (TabWindowPref, this.transform.parent);
		var debWin = newWin.GetComponent<UIWindowDebugTab> ();
		newWin.transform.position = new Vector3 (10, 10, 0);
		_tabsObjects [winName] = debWin;

		debWin.WindowNameString = winName;

		CreateNewTab (winName);

	}

	public void RegisterWindow(UIWindowDebugTab sw){
		_tabsObjects [sw.WindowNameString] = sw;
		CreateNewTab (sw.WindowNameString);
	}


}
