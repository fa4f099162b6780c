using UnityEngine;
using SelriRex;

[AddComponentMenu("NGUI/Raiting Soc/UIButtonOpenSocWindow ")]
public class UIButtonOpenSocWindow : MonoBehaviour, IDoLogic {

	public WindowNames WinIfVkLogin;
	public WindowNames WinIfFbLogin;
	public WindowNames NotLogin;
	/// <summary>
	/// Priority reads and writes PriorityOrder, so the value set in the Inspector is the one
	/// IDoLogic callers see.
	/// </summary>
	public int PriorityOrder = 1;
	public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }

	public void DoLogic()
	{
		if(!enabled) {
			return;
		}
		// No VK library is part of the game, so WinIfVkLogin is never chosen.
		WindowManager.instance.OpenWindow(Facebook.Unity.FB.IsLoggedIn ? WinIfFbLogin : NotLogin);
	}
}
