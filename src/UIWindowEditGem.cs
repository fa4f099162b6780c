/*
 * Admin editor for one gem and its tile, opened by one of two Messenger events. AdminGemEdit, with
 * a board gem and tile, shows the tile tabs and edits that tile. EditGem, with an edit type, hides
 * the tile tabs and edits the gem against a new Tile. Each setter changes _gem or _tile and then
 * calls UpdateView, which normalizes block colors and syncs every toggle and sprite to the data.
 * For board edits, UpdateView also keeps LevelButterflys in step with Thief gems. On deactivate, a
 * board edit repaints the level and any other edit broadcasts EditGemDone.
 */
using UnityEngine;
using Assets.Scripts.Match3;
using System.Collections.Generic;

public class UIWindowEditGem: UIWindowAdmins {

	public UISprite GemView;
	public UISprite SecondGemView;
	public UILabel GemLiveLabel;
	public UILabel SecondGemLiveLabel;




	public UIInput LiveTurnsInput;

	public UISprite TileView;
	public UISprite TileView2;
	public UISprite TileView3;

	public List<UIButtonSelectColor> ColorTogles;
	public List<UIButtonSelectGType> GemTypeTogles;
	public List<UIButtonSelectTileType> TileTypeTogles;
	public List<UIButtonSelectDirect> TileGavityTogles;
	public List<UIButtonSelectColor> TileColorTogles;

	GemColor _realColor;


	Gem _gem;
	Tile _tile;

	public GameObject TileTab;
	public GameObject TileTab2;

	public GameObject[] TabsView;

	
	/// <summary>
	/// Maps each value to its toggle, filled in Init from the inspector lists. If two list entries
	/// share a value, the later one wins.
	/// </summary>
	Dictionary<GemColor,UIToggle> _colorsGemDict = new Dictionary<GemColor, UIToggle>();
	Dictionary<GemTypes,UIToggle> _gemTypeDict = new Dictionary<GemTypes, UIToggle>();
	Dictionary<TileTypes, UIToggle> _tileTypeDict = new Dictionary<TileTypes, UIToggle>();
	Dictionary<Direct, UIToggle> _tileGravityDict = new Dictionary<Direct, UIToggle>();
	Dictionary<GemColor,UIToggle> _colorsTileDict = new Dictionary<GemColor, UIToggle>();

	/// <summary>
	/// Decides whether closing repaints the board or broadcasts EditGemDone, and whether UpdateView
	/// runs the Thief bookkeeping.
	/// </summary>
	private AdminGemEdit _editType;
	private LevelSettings _lvlSettings;

	public UIToggle FoodToggle;


	public List<UITeleportSel>  TeleportsHats;

	public GameObject MarkAutoConnection;
	public GameObject MarkIsSpawn;
	public GameObject MarkIsEnd;

	public AdminConnectionTiles FirstConnect;
	public AdminConnectionTiles SecondConnect;
	public AdminConnectionTiles ThirdConnect;

	override protected void Init(){
		
		base.Init ();
		
		foreach (var gco in ColorTogles) {
			_colorsGemDict[gco.SelectedColor] =  gco.ToggleComponent;
		}
		
		foreach (var gco in GemTypeTogles) {
			_gemTypeDict[gco.SelectedType] =  gco.ToggleComponent;
		}

		foreach (var gco in TileTypeTogles) {
			_tileTypeDict[gco.SelectedType] =  gco.ToggleComponent;
		}

		foreach (var gco in TileGavityTogles) {
			_tileGravityDict[gco.Direction] =  gco.ToggleComponent;
		}
		foreach (var gco in TileColorTogles) {
			_colorsTileDict[gco.SelectedColor] =  gco.ToggleComponent;
		}

		// The generic arguments of each listener select which LeadGemToView overload handles it.
		Messenger.AddListener<Gem,Tile> (GameEvents.AdminGemEdit.ToString(), LoadGemToView);
		Messenger.AddListener<Gem, AdminGemEdit> (AdminEvents.EditGem.ToString (), LoadGemToView);
	}
	
	override protected void Destroyed(){
		base.Destroyed ();
		// Listeners are removed only here, not on disable, so a hidden editor still receives edit
		// requests and opens itself.
		Messenger.RemoveListener<Gem,Tile> (GameEvents.AdminGemEdit.ToString(), LoadGemToView);
		Messenger.RemoveListener<Gem, AdminGemEdit> (AdminEvents.EditGem.ToString (), LoadGemToView);
		
	}

	void LoadGemToView(Gem gem, AdminGemEdit typeEdit){
		
		NGUITools.SetActive (TileTab, false);
		NGUITools.SetActive (TileTab2, false);
		TabsView.ToogleElements (TabsView[0]);
		
		_gem = gem;
		// Non-board edits work on a new Tile that is not shared with the board.
		_tile = new Tile();
		// UpdateView's Thief list updates read these cached level settings.
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		
		_editType = typeEdit;

		// UpdateView reads every field, so it must run after they are all set.
		UpdateView ();

		ActivateThis (false);
		
	}


	void LoadGemToView(Gem gem, Tile tp){

		NGUITools.SetActive (TileTab, true);
		NGUITools.SetActive (TileTab2, true);
		
		_gem = gem;
		_tile = tp;
		_lvlSettings = GameLoader.Instance.CurGC.CurLevelSettings;
		
		_editType = AdminGemEdit.EditGemInBoard;
		
		LoadTileInfo ();

		UpdateView ();
		
		ActivateThis (false);
		
	}

	override protected void CutsomDeActivate ()
	{
		base.CutsomDeActivate ();
		
		if (_editType == AdminGemEdit.EditGemInBoard) {
			GameLoader.Instance.CurGC.RepaintLevel(true);
		}else{
			Messenger.Broadcast<AdminGemEdit>(AdminEvents.EditGemDone.ToString(),_editType);
		}
		
	}



	public void SetTab(GameObject tab){
		
		TabsView.ToogleElements (tab);
		
	}
	public void SetColor(GemColor gc)
	{
		_gem.GColor = gc;
		UpdateView ();
	}
	public void SetTileColor(GemColor gc){
		_tile.TileColor = gc;
		UpdateView ();
	}
	
	public void SetType(GemTypes gc)
	{
		// Types in GemTypesWithOutColor force NoColor first. Because SetColor also calls
		// UpdateView, the view refreshes twice in that case.
		if(Gem.GemTypesWithOutColor.Contains(gc))
			SetColor(GemColor.NoColor);
		
		// Leaving the Block type turns a Block tile back to Base, and choosing Block makes the
		// tile Block, so tile and gem block state stay paired.
		if (_tile.TileType == TileTypes.Block && gc != GemTypes.Block) {
			_tile.TileType = TileTypes.Base;
		}

		if (gc == GemTypes.Block) {
			_tile.TileType = TileTypes.Block;
		}
		
		_gem.GType = gc;
		
		// The delivery spawn flag follows the new gem type.
		_tile.IsDiliverySpawn = _gem.IsDelivery();
		
		UpdateView ();
	}

	public void SetTypeTile(TileTypes tp){
		_tile.TileType = tp;
		// A None or Block tile clears the gem through ToNothing. Block then re-marks the gem as
		// Block so that UpdateView clears its color.
		if (tp == TileTypes.None) {
			_gem.ToNothing();
		}
		
		if (tp == TileTypes.Block) {
			_gem.ToNothing();
			_gem.GType = GemTypes.Block;
		}
		
		UpdateView ();
	}

	public void SelectFood(){
		_tile.Food = FoodToggle.value;
		// Setting food, on or off, sets the tile type to None. Unlike SetTypeTile(None), this does
		// not clear the gem.
		_tile.TileType = TileTypes.None;
		UpdateView ();
	}

	public void SetGravity(Direct gravity){
		_tile.GravityDirection = gravity;
		UpdateView ();
	}

	public void SetLiveTurns(UIInput input){
		int value;

		// Non-numeric input is ignored. Negative numbers are accepted, and UpdateView shows an
		// empty label for any value of 0 or below.
		if (!int.TryParse (input.value, out value))
			return;
		
		_gem.Timer = value;

		UpdateView ();
	}

	void DeleteFromThief(){
		if (_lvlSettings.LevelButterflys == null)
			return;
		// Iterates backwards so RemoveAt does not skip an entry. Every pair at the gem's X,Y is
		// removed.
		for (int i = _lvlSettings.LevelButterflys.Count-1; i >=0 ; i--) {
			var pair = _lvlSettings.LevelButterflys [i];
			if (pair.X == _gem.X && pair.Y == _gem.Y) {
				_lvlSettings.LevelButterflys.RemoveAt(i);
			}
		}
	}

	void AddToLevelSettingThief(){
		Debug.Log ("AddToLevelSettingThief");

		if (_lvlSettings.LevelButterflys == null) {
			_lvlSettings.LevelButterflys = new List<CoordinatsPair>();
		}

		// Adds nothing if the gem's coordinates are already listed. For example, calling twice for
		// a gem at (3,5) leaves a single entry.
		foreach (var but in _lvlSettings.LevelButterflys) {
			if((but.X  == _gem.X ) &&(but.Y == _gem.Y)){
				return;
			}
		}
		
		Debug.Log ("AddToLevelSettingThief 2");
		_lvlSettings.LevelButterflys.Add (new CoordinatsPair (_gem.X, _gem.Y));

	}
	void UpdateView(){
		// A Block tile or a Block gem forces NoColor before the views are synced.
		if (_tile.TileType == TileTypes.Block || _gem.GType == GemTypes.Block) {
			_gem.GColor = GemColor.NoColor;
		}
		
		FoodToggle.Set (_tile.Food, true);
		
		GemView.spriteName = _gem.GetViewName (false);
		SecondGemView.spriteName = _gem.GetViewName (false);

		if (_gem.Timer > 0) {
			GemLiveLabel.text = _gem.Timer.ToString();
			SecondGemLiveLabel.text = _gem.Timer.ToString();
		}
		else{
			GemLiveLabel.text = string.Empty;
			SecondGemLiveLabel.text = string.Empty;
		}
		
		LiveTurnsInput.value = _gem.Timer.ToString ();
		
		foreach (var pair in _colorsGemDict) {
			pair.Value.Set(pair.Key == _gem.GColor,true);
		}
		
		foreach (var pair in _gemTypeDict) {
			pair.Value.Set(pair.Key == _gem.GType,true);
		}

		foreach (var pair in _tileTypeDict) {
			pair.Value.Set(pair.Key == _tile.TileType,true);
		}

		foreach (var pair in _tileGravityDict) {
			pair.Value.Set(pair.Key == _tile.GravityDirection,true);
		}
		
		TileView.spriteName = _tile.GetViewName();
		TileView2.spriteName = _tile.GetViewNameLayer2();
		TileView3.spriteName = _tile.GetViewNameLayer3();
		
		// This runs on every UpdateView, so any setter, not only SetType, re-syncs the Thief list
		// with the current gem type.
		if (_editType == AdminGemEdit.EditGemInBoard) {
			if (_gem.GType == GemTypes.Thief) {
				AddToLevelSettingThief ();
			} else {
				DeleteFromThief ();
			}
		}


		UpdateTileConnection ();


		UpdateTeleportView ();

		foreach (var pair in _colorsTileDict) {
			pair.Value.Set(pair.Key == _tile.TileColor,true);
		}
	}



	public void TeleportSelect(UITeleportSel tp){

		if (tp.TeleportIn) {
			_tile.TpIn = tp.TeleportId;
		} else {
			_tile.TpOut = tp.TeleportId;
		}

		// For an outgoing id, scans every board tile and links ConnectedFirst to a tile whose TpIn
		// matches. If several tiles match, the last one scanned (highest i, then highest j) wins.
		// For an incoming id, the scan changes nothing.
		if (tp.TeleportId > 0) {
			Tile result = null;
			Tile[,] tls = GameLoader.Instance.CurGC.CurTiles;
			int largestDim0 = tls.GetLength(0);
			int largestDim1 = tls.GetLength(1);
			
			for (int i = 0; i < largestDim0; i++) {
				for (int j = 0; j < largestDim1; j++) {
					result = tls[i,j];

					if(!tp.TeleportIn){ 
						if(_tile.TpOut == result.TpIn){
							_tile.ConnectedFirst = new TileConnect(new CoordinatsPair(result.X,result.Y),ConnectionTilesType.FallFromTeleport);
							
						}
					}
				}
			}
		} else {
			// An id of 0 or below marks the tile AutoSpawnEnd instead of linking a teleport.
			_tile.AutoSpawnEnd = true;
		}

		
		UpdateTeleportView ();
		UpdateTileConnection ();
	}

	private void UpdateTeleportView(){

		foreach (var tp in TeleportsHats) {

			var tog = tp.GetComponent<UIToggle>();
			// A hat's toggle is on when its id equals the tile's TpIn or TpOut, whichever matches
			// its direction.
			var active = (tp.TeleportIn && _tile.TpIn == tp.TeleportId) ||(!tp.TeleportIn && _tile.TpOut == tp.TeleportId);
			tog.Set(active,true);

		}
	}

	void LoadTileInfo(){
	}

	void UpdateTileConnection(){
		
		NGUITools.SetActive (MarkAutoConnection, _tile.AutoSpawnEnd);
		NGUITools.SetActive (MarkIsSpawn, _tile.IsStart);
		NGUITools.SetActive (MarkIsEnd, _tile.IsEnd);

		// Each of the three connection slots shows its linked tile when IsValid, and otherwise
		// shows the invalid view.
		if (_tile.ConnectedFirst.IsValid) {
			FirstConnect.SetViewValid(GameLoader.Instance.CurGC.CurrentBoard,GameLoader.Instance.CurGC.CurTiles, _tile.ConnectedFirst);
		} else {
			FirstConnect.SetViewInvelid();
		}

		if (_tile.ConnectedSecond.IsValid) {
			SecondConnect.SetViewValid(GameLoader.Instance.CurGC.CurrentBoard,GameLoader.Instance.CurGC.CurTiles, _tile.ConnectedSecond);
		} else {
			SecondConnect.SetViewInvelid();
		}
		
		if (_tile.ConnectedThird.IsValid) {
			ThirdConnect.SetViewValid(GameLoader.Instance.CurGC.CurrentBoard,GameLoader.Instance.CurGC.CurTiles, _tile.ConnectedThird);
		} else {
			ThirdConnect.SetViewInvelid();
		}
	}

	public void ChangeMarkAutoConnection(){
		_tile.AutoSpawnEnd = !_tile.AutoSpawnEnd;
		UpdateTileConnection ();
	}

	/// <summary>
	/// Toggling spawn clears AutoSpawnEnd, whichever way IsStart flips.
	/// </summary>
	public void ChangeMarkIsSpawn(){
		_tile.IsStart = !_tile.IsStart;
		_tile.AutoSpawnEnd = false;
		UpdateTileConnection ();
	}

	public void ChangeMarkIsEnd(){
		// Toggling end clears AutoSpawnEnd in the same way.
		_tile.IsEnd = !_tile.IsEnd;
		_tile.AutoSpawnEnd = false;
		UpdateTileConnection ();
	}

}
