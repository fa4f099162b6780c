/*
 * Button logic that passes MailAddToTitle to the email input window, when that window is found as
 * a UIEmailInputWindow, and then opens it.
 */
using UnityEngine;

public class UIEcButtonOpenWindowMail : MonoBehaviour, IDoLogic {
	public string MailAddToTitle;

	
	public void DoLogic() {
		if (this.enabled){
			UIEmailInputWindow mailWin=WindowManager.instance.GetWindowByName(WindowNames.EmailInput) as UIEmailInputWindow;
			if (mailWin!=null)
			{
				mailWin.AddToTitle=MailAddToTitle;
			}
			WindowManager.instance.OpenWindow(WindowNames.EmailInput);

		}
	}
	


public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
