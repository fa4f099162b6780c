/*
 * On close, grants 30 money once, and stores a flag in Eprefs so that later closes give nothing.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIWindowFirstSocialLogin : SimpleWindow
{


	protected override void CutsomDeActivate()
	{
		base.CutsomDeActivate();
		if (Eprefs.GetBool(SK.GetBonusForLogin))
		{
			return;
		}
		CurrencyController.Instance.Money += 30;
		Eprefs.SetBool(SK.GetBonusForLogin, true);
	}
}
