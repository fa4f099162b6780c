/*
 * Edits the level's list of first gems. It lets the user select, edit, delete, add, clear, or
 * refill the list from the gems the running game has created. The list is the level's own
 * ListFirstGems, so every change applies to the level directly. Selection and edit completion
 * arrive through Messenger, and edit requests go out with the EditGemInFirst tag so that only
 * completions with that tag close this window. UpdateView rebuilds the grid so each cell's Number
 * equals its list index, then UpdateSelected clamps the selection and shows it.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;

public class UIWindowRandomGemsSettings : UIWindowAdmins
{
	public UISprite CurrentSelectGemView;
	public UILabel CurrentSelectLabel;
	public UILabel CurrentSelectIdLabel;
	public UIGrid GridOfGems;
	public GameObject PrefabOfGem;
	
	private int _curSelectedId;
	private List<Gem> _curGemsList;
	private LevelSettings _lvlSettings;

	protected override void Init()
	{
		base.Init();
		// Added here and removed in Destroyed; the names and handlers must match for the listeners
		// to be detached.
		Messenger.AddListener<int>(AdminEvents.SelectGemToEdit.ToString(), SelectGem);
		Messenger.AddListener<AdminGemEdit>(AdminEvents.EditGemDone.ToString(), EditDone);
	}
	
	protected override void Destroyed()
	{
		base.Destroyed();
		Messenger.RemoveListener<int>(AdminEvents.SelectGemToEdit.ToString(), SelectGem);
		Messenger.RemoveListener<AdminGemEdit>(AdminEvents.EditGemDone.ToString(), EditDone);
	}

	private void EditDone(AdminGemEdit editType)
	{
		if (editType == AdminGemEdit.EditGemInFirst)
		{
			ActivateThis(false);
		}
	}
	
	private void SelectGem(int num)
	{
		if (IsActive)
		{
			_curSelectedId = num;
			UpdateSelected();
		}
	}

	protected override void CutsomActivate()
	{
		base.CutsomActivate();
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		_curGemsList = _lvlSettings.ListFirstGems;
		UpdateView();
	}

	public void EditSelected()
	{
		if (_curGemsList.Count <= _curSelectedId)
		{
			return;
		}
		Messenger.Broadcast(AdminEvents.EditGem.ToString(),_curGemsList[_curSelectedId], AdminGemEdit.EditGemInFirst);
	}

	public void DeleteSelected()
	{
		if (_curGemsList.Count > _curSelectedId)
		{
			_curGemsList.RemoveAt(_curSelectedId);
		}
		UpdateView();
	}

	public void LoadGemsFromCurGame()
	{
		// Replaces the list contents with the entries of the static GameController.CreatedGems, in
		// enumeration order.
		_curGemsList.Clear();
		Debug.Log("LoadGemsFromCurGame");
		foreach (Gem gem in GameController.CreatedGems)
		{
			_curGemsList.Add(gem);
		}
		UpdateView();
	}
	
	public void AddNewGem()
	{
		Gem gem = new Gem();
		gem.GColor = GemColor.Color1;
		// New entries default to a Color1 Base gem.
		gem.GType = GemTypes.Base;
		_curGemsList.Add(gem);
		UpdateView();
	}

	public void DellAll()
	{
		_curGemsList.Clear();
		UpdateView();
	}

	private void UpdateView()
	{
		TormenexStatic.DestroyChildrens(GridOfGems.transform);
		for (int i = 0; i < _curGemsList.Count; i++)
		{
			var gem = _curGemsList[i];
			GameObject gemGo = TormenexStatic.InstantiateInParent(PrefabOfGem, GridOfGems.transform);
			FirstGemAdmin gemAdmin = gemGo.GetComponent<FirstGemAdmin>();
			gemAdmin.Number = i;
			gemAdmin.NumberLabel.text = i.ToString();
			gemAdmin.SpriteView.spriteName = gem.GetViewName();
		}
		GridOfGems.repositionNow = true;
		GridOfGems.Reposition();
		UpdateSelected();
	}

	private void UpdateSelected()
	{
		// An empty list with index 0 leaves the selection labels unchanged; an index past the end
		// is reset to 0 before display.
		if (_curGemsList.Count <= _curSelectedId && _curSelectedId == 0)
		{
			return;
		}
		if (_curGemsList.Count <= _curSelectedId)
		{
			_curSelectedId = 0;
		}
		if (_curGemsList.Count == 0)
		{
			return;
		}
		CurrentSelectGemView.spriteName = _curGemsList[_curSelectedId].GetViewName();
		CurrentSelectLabel.text = _curGemsList[_curSelectedId].GetViewName();
		CurrentSelectIdLabel.text = _curSelectedId.ToString();
	}
}
