/*
 * Edits the butterfly settings of the open level: first spawn turn, spawn interval, spawn count, a
 * new-logic flag, and the list of first butterfly gems. The gem list is the level's own
 * ListFirstButterflys, so adding, deleting and clearing change the level directly. The window
 * listens on Messenger for a grid index to select and for the end of a gem edit. A requested edit
 * is broadcast together with the EditGemInButterFlys tag, and a finished edit with that tag hides
 * the window. UpdateView rebuilds the gem grid from scratch and then refreshes the selection
 * panel.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using UnityEngine;
public class UIWindowLevelSettingsFly : UIWindowAdmins
{
	public UILabel ButterflyFirstTurnSpawn;
	public UILabel ButterflySpawnRate;
	public UILabel CurrentSpawnButterflys;

	public UISprite CurrentSelectGemView;
	public UILabel CurrentSelectLabel;
	public UILabel CurrentSelectIdLabel;
	public UIGrid GridOfGems;
	public GameObject PrefabOfGem;

	public UIToggle NewLogic;
	
	private LevelSettings _lvlSettings;
	/// <summary>
	/// Index into _curGemsList; it can point past the end after deletions until UpdateSelected
	/// resets it.
	/// </summary>
	private int _curSelectedId;
	/// <summary>
	/// Same list object as the level's ListFirstButterflys, not a copy.
	/// </summary>
	private List<Gem> _curGemsList;

	protected override void Init()
	{
		base.Init();
		// Subscriptions made here are removed in Destroyed with the same event names and handlers;
		// both must stay matched.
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
		// Only an edit that was started from this window closes it; edits tagged for other lists
		// are ignored.
		if (editType == AdminGemEdit.EditGemInButterFlys)
		{
			ActivateThis(false);
		}
	}
	
	private void SelectGem(int num)
	{
		// Selections broadcast while the window is hidden are dropped.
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
		_curGemsList = _lvlSettings.ListFirstButterflys;
		UpdateView();
	}

	public void ChangeFirstSpawnButterfly(int num)
	{
		_lvlSettings.ButterflySpawnRate.SpawnFirstTurn += num;
		if (_lvlSettings.ButterflySpawnRate.SpawnFirstTurn < 0)
		{
			_lvlSettings.ButterflySpawnRate.SpawnFirstTurn = 0;
		}
		UpdateView();
	}
	public void ChangeSpawnRateButterfly(int num)
	{
		_lvlSettings.ButterflySpawnRate.SpawnRateTurns += num;
		if (_lvlSettings.ButterflySpawnRate.SpawnRateTurns < 1)
		{
			_lvlSettings.ButterflySpawnRate.SpawnRateTurns = 1;
		}
		UpdateView();
	}
	public void ChangeCountSpawn(int num)
	{
		_lvlSettings.ButterflySpawnRate.SpawnCount += num;
		// SpawnCount never goes below 1.
		if (_lvlSettings.ButterflySpawnRate.SpawnCount < 1)
		{
			_lvlSettings.ButterflySpawnRate.SpawnCount = 1;
		}
		UpdateView();
	}

	public void EditSelected()
	{
		// An out-of-range selection, including any selection in an empty list, sends no edit
		// request.
		if (_curGemsList.Count <= _curSelectedId)
		{
			return;
		}
		// The gem is sent with the butterfly tag so the listener that reports EditGemDone can
		// route the result back to this window.
		Messenger.Broadcast(AdminEvents.EditGem.ToString(),_curGemsList[_curSelectedId], AdminGemEdit.EditGemInButterFlys);
	}

	public void DeleteSelected()
	{
		if (_curGemsList.Count > _curSelectedId)
		{
			_curGemsList.RemoveAt(_curSelectedId);
		}
		UpdateView();
	}
	
	public void AddNewGem()
	{
		// New entries default to a Color1 Thief gem.
		Gem gem = new Gem();
		gem.GColor = GemColor.Color1;
		gem.GType = GemTypes.Thief;
		_curGemsList.Add(gem);
		UpdateView();
	}

	public void DellAll()
	{
		_curGemsList.Clear();
		UpdateView();
	}

	public void SetNewLogic(UIToggle t)
	{
		_lvlSettings.ButterflySpawnRate.UseNewLogic = t.value;
		UpdateView();
	}
	private void UpdateView()
	{
		if (!IsActive)
		{
			return;
		}
		NewLogic.value = _lvlSettings.ButterflySpawnRate.UseNewLogic;
		ButterflyFirstTurnSpawn.text = _lvlSettings.ButterflySpawnRate.SpawnFirstTurn.ToString();
		ButterflySpawnRate.text = _lvlSettings.ButterflySpawnRate.SpawnRateTurns.ToString();
		CurrentSpawnButterflys.text = _lvlSettings.ButterflySpawnRate.SpawnCount.ToString();
		
		// The grid is cleared and rebuilt every time, so each cell's Number always equals the
		// gem's current list index after removals.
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
		// An empty list with index 0 has nothing to show, so the labels keep their previous
		// content.
		if (_curGemsList.Count <= _curSelectedId && _curSelectedId == 0)
		{
			return;
		}
		// A stale index is reset to 0: with three gems and index 2, deleting the last gem leaves
		// two, so the index becomes 0.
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
