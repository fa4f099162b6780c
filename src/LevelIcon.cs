/*
 * Shows one level button on a map: its number, its pedestal and its stars, based on the saved
 * highest reached level and this level's star count in Eprefs. UpdateView rebuilds the view from
 * storage, and the NewLevelUnLock event refreshes icons that may have changed. As a button part it
 * lets clicks through only for reached levels. On click it stores the chosen level and opens the
 * level window or the need-hearts window, depending on the current Hp.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public class LevelIcon : MonoBehaviour, IDoLogic, ICheckToClick {
	
	public UISprite PostomentOf;
	public UISprite PostomentOn;
	public UILabel NumberLabel;


	public int LevelNumber=1;
	
	public List<UISprite> StarsOff= new List<UISprite>();
	public List<UISprite> StarsOn= new List<UISprite>();

	
	
	public UnityEngine.Animator IconScaleAnimation;
	public GameObject Flags; 
	// A friend's picture, on the friend's best level (UIWindowChapter.FriendPositionSet).
	public UITexture FriendPic;

	private bool _isActive;
	private bool _isSelect;

	public bool _isHard=false;






	public int PriorityOrder = 1;
	public int Priority {
		get {return PriorityOrder;}
		set {PriorityOrder = value;}
	}


	public void ReCreate(int num){
		LevelNumber=num;
		UpdateView ();

	}






	public bool GetIsSelect(){
	

		// True only for the highest level reached so far.
		return LevelNumber==Eprefs.GetInt("LevelMaxReached",0)?true:false;

	}

	void Awake(){

		// Subscribed in Awake and removed in OnDestroy so a destroyed icon gets no events.
		Messenger.AddListener(GameEvents.NewLevelUnLock.ToString(),NewLevelUnLock);

	}

	void OnDestroy(){

		Messenger.RemoveListener(GameEvents.NewLevelUnLock.ToString(),NewLevelUnLock);
	
	}


	private void NewLevelUnLock(){


		// Refreshes locked icons at or above the reached level, and the icon that was the last
		// reached one.
		if (!_isActive && Eprefs.GetInt("LevelMaxReached",0)<=LevelNumber || _isSelect) {
			UpdateView ();
		}
		
	}




	public void ActivateScaleAnimation(){
		IconScaleAnimation.enabled=true;
	}


	public void SetHard(bool hard){
	
		_isHard=hard;
		PostomentOf.spriteName=_isHard?"LEVEL_OFF_H":"LEVEL_OFF";
	}

	public void UpdateView(){




		_isActive=LevelNumber<=Eprefs.GetInt("LevelMaxReached",0);
		NumberLabel.text=LevelNumber.ToString();

		// Stars earned here; zero hides both star rows. Otherwise the first addInfo slots show lit
		// stars and the rest unlit ones, with all hidden while locked; 2 stars of 3 light slots 0
		// and 1. StarsOn needs at least StarsOff.Count items.
		ObscuredInt addInfo=Eprefs.GetInt("LevelStars_"+LevelNumber,0);
		for (int i=0;i<StarsOff.Count;i++)
		{
			if (addInfo!=0){
				
				NGUITools.SetActive(StarsOff[i].gameObject,i<addInfo?false:(_isActive?true:false));
				NGUITools.SetActive(StarsOn[i].gameObject,i<addInfo?(_isActive?true:false):false);
				
			}
			else{
				NGUITools.SetActive(StarsOff[i].gameObject,false);
				NGUITools.SetActive(StarsOn[i].gameObject,false);
			}
		}





		NGUITools.SetActive(PostomentOf.gameObject,!_isActive);
		NGUITools.SetActive(PostomentOn.gameObject,_isActive);
		NGUITools.SetActive(NumberLabel.gameObject,_isActive);
		 _isSelect=LevelNumber==Eprefs.GetInt("LevelMaxReached",0);

	}
	






#region IDoLogic

	public void DoLogic() {


		Eprefs.SetInt("LevelSelectToLoad",LevelNumber);
		// Hp above zero opens the level window, otherwise the need-hearts window.
		WindowManager.instance.OpenWindow(CurrencyController.Instance.Hp>0?WindowNames.LevelSelect:WindowNames.NeedHears);






	}

#endregion

#region ICheckToClick
	public bool MayIClick() {
		return _isActive;
	}

#endregion
}
