/*
 * Shows ObjectOnLogIn while Facebook reports a login and ObjectOnLogOff otherwise. It refreshes
 * once on enable and on each Facebook or VK login or logout event until disabled.
 */
using UnityEngine;
using SelriRex;

[AddComponentMenu("NGUI/UISoсialLoginToggle")]
public class UISocialLoginToggle : MonoBehaviour {
	public GameObject ObjectOnLogIn;
	public GameObject ObjectOnLogOff;
	
	void OnEnable ()
	{
		Messenger.AddListener(FbEvents.FbLogIn.ToString(), UpdateView);
		Messenger.AddListener(FbEvents.FbLogOut.ToString(), UpdateView);
		Messenger.AddListener(VkEvents.VKLogIn.ToString(), UpdateView);
		Messenger.AddListener(VkEvents.VKLogOut.ToString(), UpdateView);
		
		// Listeners are added before this first refresh, so the view matches the login state at
		// the moment of enabling.
		UpdateView();
	}
	
	void OnDisable ()
	{
		// Removes the same four handlers added in OnEnable, so a disabled toggle no longer reacts.
		Messenger.RemoveListener(FbEvents.FbLogIn.ToString(), UpdateView);
		Messenger.RemoveListener(FbEvents.FbLogOut.ToString(), UpdateView);
		Messenger.RemoveListener(VkEvents.VKLogIn.ToString(), UpdateView);
		Messenger.RemoveListener(VkEvents.VKLogOut.ToString(), UpdateView);
	}
	
	/// <summary>
	/// No VK library is part of the game, so only the Facebook login counts.
	/// </summary>
	void UpdateView()
	{
		bool state = Facebook.Unity.FB.IsLoggedIn;
		NGUITools.SetActive(ObjectOnLogIn, state);
		NGUITools.SetActive(ObjectOnLogOff, !state);
	}	
}
