/*
 * Test window that subscribes to VKResponce and VKError in Init. A response is only logged, while
 * an error shows its id and text in TextLabel and calls ActivateThis with false.
 */
using UnityEngine;
using SelriRex;

namespace SelriRex.Tests 
{
	public class UIVkResponce : SimpleWindow {
		public UILabel TextLabel;

		protected override void Init()
		{
			base.Init();
			Messenger.AddListener<string>(VkEvents.VKResponce.ToString(), ResponceVk);
			Messenger.AddListener<string, string>(VkEvents.VKError.ToString(), ErrorVk);
		}

		void ErrorVk(string idError, string responce)
		{
			TextLabel.text = "ID Error " + idError + " \n " + responce;
			ActivateThis(false);
		}

		void ResponceVk(string responce)
		{
			Debug.Log("VK RESP "+responce);
		}

	}
}
