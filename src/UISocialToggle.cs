/*
 * Sets enable and disable objects for social features, Facebook and VK from the game config each
 * time the component is enabled; it does not listen for later changes.
 */
using UnityEngine;
using SelriRex;


public class UISocialToggle : MonoBehaviour {

	ConfigGame _config;
	public GameObject ObjectEnableSocial;
	public GameObject ObjectDisableSocial;
	
	public GameObject ObjectEnableFb;
	public GameObject ObjectDisableFb;
	
	public GameObject ObjectEnableVk;
	public GameObject ObjectDisableVk;
	
	void OnEnable()
	{
		_config = ConfigManager.GetConfig();

		if(ObjectEnableSocial != null)
		{
			// Enable objects for social and Facebook also require an FbController instance, while
			// the disable objects depend only on the config flags.
			NGUITools.SetActive(ObjectEnableSocial, (_config.EnableFb || _config.EnableVk) && FbController.Instance != null);
		}
		if(ObjectDisableSocial != null)
		{
			NGUITools.SetActive(ObjectDisableSocial, !(_config.EnableFb || _config.EnableVk));
		}

		if(ObjectEnableFb != null)
		{
			// For example, with EnableFb true and no FbController instance, both ObjectEnableFb
			// and ObjectDisableFb end up inactive.
			NGUITools.SetActive(ObjectEnableFb, _config.EnableFb && FbController.Instance != null);
		}
		if(ObjectDisableFb != null)
		{
			NGUITools.SetActive(ObjectDisableFb, !_config.EnableFb);
		}

		if(ObjectEnableVk != null)
		{
			NGUITools.SetActive(ObjectEnableVk, _config.EnableVk);
		}
		if(ObjectDisableVk != null)
		{
			NGUITools.SetActive(ObjectDisableVk, !_config.EnableVk);
		}
	}

}
