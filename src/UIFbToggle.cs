/*
 * Shows ObjectOnLogIn or ObjectOnLogOff from the Facebook login flag, refreshing on enable and on
 * VK and Facebook login events. On FbLogOut it first reactivates DisabledOnLogin, and a later
 * login hides it again.
 */
using UnityEngine;
using SelriRex;

[AddComponentMenu("NGUI/UIFbToggle")]
public class UIFbToggle : MonoBehaviour {
	public GameObject ObjectOnLogIn;
	public GameObject ObjectOnLogOff;
	public GameObject DisabledOnLogin;

	public void OnEnable ()
	{
		UpdateView();
		// VK events also trigger a refresh, though the state it reads comes only from
		// FB.IsLoggedIn.
		Messenger.AddListener(VkEvents.VKLogIn.ToString(), UpdateView);
		Messenger.AddListener(VkEvents.VKLogOut.ToString(), UpdateView);
		Messenger.AddListener(FbEvents.FbLogIn.ToString(), UpdateView);
		Messenger.AddListener(FbEvents.FbLogOut.ToString(), LogOut);
	}

	public void OnDisable ()
	{
		Messenger.RemoveListener(VkEvents.VKLogIn.ToString(), UpdateView);
		Messenger.RemoveListener(VkEvents.VKLogOut.ToString(), UpdateView);
		Messenger.RemoveListener(FbEvents.FbLogIn.ToString(), UpdateView);
		Messenger.RemoveListener(FbEvents.FbLogOut.ToString(), LogOut);
	}

	void LogOut()
	{
		NGUITools.SetActive(DisabledOnLogin, true);
		// When logged out, UpdateView sees false and leaves DisabledOnLogin active.
		UpdateView();
	}

	void UpdateView()
	{
		bool state = Facebook.Unity.FB.IsLoggedIn;
		NGUITools.SetActive(ObjectOnLogIn, state);
		NGUITools.SetActive(ObjectOnLogOff, !state);
		if(state)
		{
			NGUITools.SetActive(DisabledOnLogin, false);
		}
	}	
}
