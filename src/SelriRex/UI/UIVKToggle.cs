/*
 * Swaps between logged-in and logged-out objects, refreshing on enable and on each VK or Facebook
 * login or logout event while enabled. Its state is held at false, so each refresh hides
 * ObjectOnLogIn and shows ObjectOnLogOff.
 */
using UnityEngine;
using SelriRex;

namespace SelriRex.UI
{
	[AddComponentMenu("NGUI/UIVk/UIVkToggle")]
	public class UIVKToggle : MonoBehaviour {
		public GameObject ObjectOnLogIn;
		public GameObject ObjectOnLogOff;
		public GameObject DisabledOnLogin;
		
		public void OnEnable ()
		{
			UpdateView();
			Messenger.AddListener(VkEvents.VKLogIn.ToString(), UpdateView);
			Messenger.AddListener(VkEvents.VKLogOut.ToString(), LogOut);
			Messenger.AddListener(FbEvents.FbLogIn.ToString(), UpdateView);
			Messenger.AddListener(FbEvents.FbLogOut.ToString(), UpdateView);
		}
		
		public void OnDisable ()
		{
			// Each listener added in OnEnable is removed here with the same handler, so a disabled
			// toggle gets no events.
			Messenger.RemoveListener(VkEvents.VKLogIn.ToString(), UpdateView);
			Messenger.RemoveListener(VkEvents.VKLogOut.ToString(), LogOut);
			Messenger.RemoveListener(FbEvents.FbLogIn.ToString(), UpdateView);
			Messenger.RemoveListener(FbEvents.FbLogOut.ToString(), UpdateView);
		}
		
		void LogOut()
		{
			// VKLogOut is the only event that reactivates DisabledOnLogin, and it does so before
			// the refresh.
			NGUITools.SetActive(DisabledOnLogin, true);
			UpdateView();
		}

		void UpdateView()
		{
			bool state = false;
			
			if(ObjectOnLogIn != null)
			{
				NGUITools.SetActive(ObjectOnLogIn, state);
			}
			if(ObjectOnLogOff != null)
			{
				NGUITools.SetActive(ObjectOnLogOff, !state);
			}

			if(DisabledOnLogin != null && state)
			{
				NGUITools.SetActive(DisabledOnLogin, false);
			}
		}
		
	}
}
