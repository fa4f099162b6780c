/*
 * Click check that lets the button act only when the game config reports admin approval; the
 * config is fetched on first use and cached.
 */
using UnityEngine;
using Assets.Scripts.Match3;

public class UIEcButtonCheckDebug : MonoBehaviour, ICheckToClick {

	private ConfigGame _currentConfig;

	public bool MayIClick() {
		if (_currentConfig == null) {
			_currentConfig = ConfigManager.GetConfig();
		}

		return _currentConfig.AdminIsApproved();
	}


}
