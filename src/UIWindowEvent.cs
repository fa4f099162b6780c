/*
 * Halloween event window: when the config enables it, it opens itself on init until first closed;
 * then a per-window pref keeps it shut.
 */
using UnityEngine;

public class UIWindowEvent : SimpleWindow
{
	public UIWindowEvent()
	{
	}
	protected override void Init()
	{
		base.Init();
		if(ConfigManager.GetConfig().EnableHalloween == false)
			return;
		if (Eprefs.GetInt(WindowName + "eventwin", 0) == 0)
		{
			ActivateThis(true);
		}
	}
	
	protected override void CutsomDeActivate()
	{
		base.CutsomDeActivate();
		Eprefs.SetInt(WindowName + "eventwin", 1);
	}
}
