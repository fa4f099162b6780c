/*
 * Lets an admin choose the two characters of the current level. Each activation reloads the level
 * settings, forces defaults by game type, and then marks the matching toggles. A toggle's list
 * position is cast to Characters3D, so list order must follow the enum's numeric values.
 */
using Assets.Scripts.Match3;
using System.Collections.Generic;
using UnityEngine;

public class UIWindowLevelCharacters : SimpleWindow {
	public List<UIToggle> LeftChars;
	public List<UIToggle>  RightChars;
	
	private LevelSettings _lvlSettings;
	
	
	
	
	protected override void CutsomActivate ()
	{
		LoadData ();
		UpdateView ();
		
	}
	
	void LoadData(){
		
		
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		
		switch (_lvlSettings.TypeGame) {
		case GameTypes.ByReceptTurn:
			_lvlSettings.Char1= Characters3D.Masha;
			_lvlSettings.Char2= Characters3D.Banka;
			break;
		case GameTypes.ByAIRecipeAI:
			_lvlSettings.Char1= Characters3D.Masha;
			// ByReceptTurn always resets both characters. ByAIRecipeAI keeps the right character
			// unless it is None or Banka, in which case it becomes Pig.
			if(_lvlSettings.Char2 == Characters3D.None || _lvlSettings.Char2 == Characters3D.Banka)
				_lvlSettings.Char2= Characters3D.Pig;
			break;
		}
	}
	
	public void SetLeftChar(UIToggle toggle){
		var index = 0;
		foreach (var rowChar in LeftChars) {
			// A toggle that is not in the list changes nothing.
			if(rowChar == toggle){
				_lvlSettings.Char1 = (Characters3D)index;
				UpdateView();
				break;
			}
			index++;
		}
	}
	
	public void SetRightChar(UIToggle toggle){
		var index = 0;
		foreach (var rowChar in RightChars) {
			if(rowChar == toggle){
				_lvlSettings.Char2 = (Characters3D)index;
				UpdateView();
				break;
			}
			index++;
		}
	}
	
	void UpdateView(){
		// Only the matching toggle is switched on, and the others are not switched off here. A
		// value beyond the list's length sets no toggle.
		for(int i=0;i<LeftChars.Count;i++){
			if((int)_lvlSettings.Char1 == i){
				LeftChars[i].Set(true,true);
				break;
			}
		}
		
		for(int i=0;i<RightChars.Count;i++){
			if((int)_lvlSettings.Char2 == i){
				RightChars[i].Set(true,true);
				break;
			}
		}
	}
}
