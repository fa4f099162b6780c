/*
 * Handles the answers to a rate-the-app prompt: each RateButtonType stores a RateAppState value in
 * Eprefs. RateNow also opens the store page from the config, and RateBad opens a prefilled support
 * email. Unless LoadMenuAfter is false, every case then starts loading the main menu. The config
 * is read once in Awake, so DoLogic relies on Awake having run.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Match3;
using I2.Loc;

public class UIEcButtonRateApp : MonoBehaviour, IDoLogic {
	public RateButtonType ButtonType;
	private ConfigGame _curConf;
	public bool LoadMenuAfter = true;


	
	
	void Awake(){
		
		_curConf=ConfigManager.GetConfig();
	}
	
	public void DoLogic() {

		Debug.Log ("RateButtonType DoLogic");


		switch (ButtonType)
		{
			case RateButtonType.RateNow:			// go to store
				
				// State 1 marks the app as rated; RateNever and RateBad store 0 and RateLater
				// stores 2.
				Eprefs.SetInt(SK.RateAppState,1); //already
				

		Application.OpenURL(_curConf.GetAppUrl());




				if (LoadMenuAfter)
				{
					Menu();
				}
				break;
				
			case RateButtonType.RateNever://no
			
				Eprefs.SetInt(SK.RateAppState,0); //not show already
				
				if (LoadMenuAfter)
				{
					Menu();
				}
				break;
			
			case RateButtonType.RateLater://maybe looatter
				
				Eprefs.SetInt(SK.RateAppState,2); //not show for now
				if (LoadMenuAfter)
				{
					Menu();
				}

				break;
			case RateButtonType.RateBad:// bad ux feedback letter to support
				
				Eprefs.SetInt(SK.RateAppState,0); //not show already
				BadMail ();
				if (LoadMenuAfter)
				{
					Menu();
				}
				
				break;
		}
	}

	IEnumerator WaitLoadMenu(float wt){
		Debug.Log ("Load async");
		yield return new WaitForSeconds(wt);
		Debug.Log ("Load async end");
		Menu ();
	}

	private void Menu(){

		WindowManager.instance.LoadSceneAsync(SceneNames.MainMenu);

	}


	private void BadMail(){
		
		
		
		// Subject and body are URL-escaped because they go into a mailto link.
		string subject = SimpleEscapeUrl ("[BAD] "+ScriptLocalization.Get(LK.MailTitleRatAppBad));
		
		// Lists device and hardware details, one per line, ahead of the localized support message.
		string infoToSupport=string.Format("deviceModel {0} \n operatingSystem {1} \n deviceName {2} \n graphicsDeviceName {3} \n graphicsMemorySize {4} \n graphicsDeviceVersion {5} \n processorCount {6} \n systemMemorySize {7} \n deviceUniqueIdentifier {8} \n",
		                                   SystemInfo.deviceModel,
		                                   SystemInfo.operatingSystem,
		                                   SystemInfo.deviceName,
		                                   SystemInfo.graphicsDeviceName,
		                                   SystemInfo.graphicsMemorySize,
		                                   SystemInfo.graphicsDeviceVersion,
		                                   SystemInfo.processorCount,
		                                   SystemInfo.systemMemorySize,
		                                   SystemInfo.deviceUniqueIdentifier);
		
		
		string body=SimpleEscapeUrl(infoToSupport + "\r\n \r\n " + ScriptLocalization.Get(LK.SupportMessage) + " \r\n \r\n");
		
		
		
		
		Application.OpenURL ("mailto:" + _curConf.SupportEmail + "?subject=" + subject+"&body="+body);

	}



	private string SimpleEscapeUrl(string url){
		
		return WWW.EscapeURL(url).Replace("+","%20");
		
	}
	
	
	public int PriorityOrder = 1;
	public int Priority {
		get {return PriorityOrder;}
		set {PriorityOrder = value;}
	}




	/// <summary>
	/// Set per button in the inspector to choose the case in DoLogic.
	/// </summary>
	public enum RateButtonType{
		RateNow,
		RateLater,
		RateNever,
		RateBad
	}


}
