/*
 * Button logic that opens Url in a new browser tab through JavaScript, or with the platform URL
 * handler.
 */
using UnityEngine;

public class UIEcButtonOpenUrl : MonoBehaviour, IDoLogic{
	public string Url;
	public bool NewTab;


	
	public void DoLogic() {

		if (NewTab)
		{
			// Backslashes and single quotes are escaped and line breaks dropped so the URL stays
			// inside the quoted JavaScript string.
			string safeUrl = (Url ?? string.Empty).Replace("\\","\\\\").Replace("'","\\'").Replace("\n","").Replace("\r","");
			string jscode = string.Format("window.open('{0}','_blank')",safeUrl);
			Application.ExternalEval(jscode);
			
		}
		else
		{
			Application.OpenURL(Url);			
		}


		
		
	}

private string SimpleEscapeUrl(string url){
	
	return WWW.EscapeURL(url).Replace("+","%20");
	
}

public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
