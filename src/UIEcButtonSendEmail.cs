/*
 * Button logic that opens the platform mail client with a support email. The subject joins
 * AddToTitle with a localized title. The body lists the app version and device details before the
 * localized support message.
 */
using UnityEngine;
using I2.Loc;

public class UIEcButtonSendEmail : MonoBehaviour, IDoLogic{
	public string AddToTitle;
	

	
	public void DoLogic() {
		
		
		
		string subject = SimpleEscapeUrl (AddToTitle+" "+ScriptLocalization.Get(LK.MailTitle));
		ConfigGame conf=ConfigManager.GetConfig();
		string version=string.Empty;
		if (conf!=null)
		{
			version=conf.AppVersionStr;

		}

		// Placeholder 9 is the version, listed first though passed last; the identifier slot uses
		// the saved user key and falls back to the device's unique identifier.
		string infoToSupport=string.Format("vers {9} \n deviceModel {0} \n operatingSystem {1} \n deviceName {2} \n graphicsDeviceName {3} \n graphicsMemorySize {4} \n graphicsDeviceVersion {5} \n processorCount {6} \n systemMemorySize {7} \n deviceUniqueIdentifier {8} \n",
		                                   SystemInfo.deviceModel,
		                                   SystemInfo.operatingSystem,
		                                   SystemInfo.deviceName,
		                                   SystemInfo.graphicsDeviceName,
		                                   SystemInfo.graphicsMemorySize,
		                                   SystemInfo.graphicsDeviceVersion,
		                                   SystemInfo.processorCount,
		                                   SystemInfo.systemMemorySize,
		                                   Eprefs.GetString(SK.UserKey, SystemInfo.deviceUniqueIdentifier),
		                                   version
		                                   );
		
		
		string body=SimpleEscapeUrl(infoToSupport + "\r\n \r\n " + ScriptLocalization.Get(LK.SupportMessage) + " \r\n \r\n");

		
		Application.OpenURL ("mailto:" + conf.SupportEmail + "?subject=" + subject+"&body="+body);
		
	}
	
	
	private string SimpleEscapeUrl(string url){
		
		// Spaces become %20 rather than plus signs, so "a b" becomes "a%20b" in the link.
		return WWW.EscapeURL(url).Replace("+","%20");
		
	}
	
	
	public int PriorityOrder = 1;
	public int Priority {
		get {return PriorityOrder;}
		set {PriorityOrder = value;}
	}
}
