/*
 * Admin editor for one item of a recipe list held by the current game controller. AdminRecipeEdit
 * carries an item index and a side flag. LoadGemToView picks FirstRecipe or SecondRecipe by game
 * type and flag, then opens the window. The color, type and count setters change that item and
 * refresh the toggles and label. Adding or deleting an item closes the window, and closing
 * repaints the level and updates its tasks.
 */
using Assets.Scripts.Match3;
using System.Collections.Generic;
using UnityEngine;

public class UIWindowEditRecipe : UIWindowAdmins {

	public UISprite GemView;
	public UILabel CountGemLabel;
	public List<UIButtonSelectColor> ColorTogles;
	public List<UIButtonSelectGType> GemTypeTogles;

	Dictionary<GemColor,UIToggle> _colorsGemDict = new Dictionary<GemColor, UIToggle>();
	Dictionary<GemTypes,UIToggle> _gemTypeDict = new Dictionary<GemTypes, UIToggle>();

	int _id ;
	bool _right;
	List <RecipeItem> _curRecipe;

	override protected void Init(){
		
		base.Init ();
		
		foreach (var gco in ColorTogles) {
			_colorsGemDict[gco.SelectedColor] =  gco.ToggleComponent;
		}
		
		foreach (var gco in GemTypeTogles) {
			_gemTypeDict[gco.SelectedType] =  gco.ToggleComponent;
		}
		
		
		Messenger.AddListener<int,bool> (GameEvents.AdminRecipeEdit.ToString(), LoadGemToView);
		
	}
	
	override protected void Destroyed(){
		base.Destroyed ();
		Messenger.RemoveListener<int,bool> (GameEvents.AdminRecipeEdit.ToString(), LoadGemToView);
		
		
	}
	/// <summary>
	/// _id must be a valid index into the chosen list, or UpdateView and every setter throw.
	/// </summary>
	void LoadGemToView(int id, bool right){
		
		_id = id;
		_right = right;

		// ByReceptTurn uses FirstRecipe. ByAIRecipeAI uses FirstRecipe when right is true and
		// SecondRecipe otherwise. For other game types, _curRecipe keeps the list chosen earlier,
		// or stays null if none was chosen.
		if (GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByReceptTurn) {
			_curRecipe = GameLoader.Instance.CurGC.FirstRecipe;
		}
		
		if (GameLoader.Instance.CurGC.CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI) {
			_curRecipe = !_right ? GameLoader.Instance.CurGC.SecondRecipe :  GameLoader.Instance.CurGC.FirstRecipe;
		}

		// An empty recipe gets a first item. AddItemToRecipe calls DeactivateThis before the
		// window is activated below.
		if (_curRecipe.Count == 0) {
			AddItemToRecipe();
		}
	
		
		UpdateView ();
		
		ActivateThis (false);
		
	}
	
	override protected void CutsomDeActivate ()
	{
		base.CutsomDeActivate ();

		GameLoader.Instance.CurGC.RepaintLevel (true);
		GameLoader.Instance.CurGC.CurLevelSettings.UpdateTasks ();
			
		
	}
	
	
	
	
	public void SetColor(GemColor gc)
	{
		_curRecipe[_id].ParamItem.GColor = gc;

		UpdateView ();
		
	}
	
	public void SetType(GemTypes gc)
	{
		if(Gem.GemTypesWithOutColor.Contains(gc))
			SetColor(GemColor.NoColor);

		_curRecipe[_id].ParamItem.GType = gc;


		UpdateView ();
	}

	public void AddCount(int num){
		// The count changes by a signed step with no lower bound. For example, a count of 3 with
		// num -1 becomes 2.
		_curRecipe[_id].CountItem += num;
		UpdateView ();
	}

	public void AddItemToRecipe(){
		var newRI = new RecipeItem ();
		
		_curRecipe.Add (newRI);
		DeactivateThis ();
		
	}
	
	public void DeleteItemFromRecipe(){
		// Removes the item at _id, then closes the window. _id itself is not adjusted.
		_curRecipe.RemoveAt (_id);
		DeactivateThis ();
	}

	void UpdateView(){
		
		GemView.spriteName = _curRecipe[_id].ParamItem.GetViewName (false);
		
		
		foreach (var pair in _colorsGemDict) {
			pair.Value.Set(pair.Key == _curRecipe[_id].ParamItem.GColor,true);
		}
		
		foreach (var pair in _gemTypeDict) {
			pair.Value.Set(pair.Key == _curRecipe[_id].ParamItem.GType,true);
		}

		CountGemLabel.text = _curRecipe [_id].CountItem.ToString ();


	}
}
