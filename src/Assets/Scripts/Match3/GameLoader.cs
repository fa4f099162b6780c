/*
 * Drives a match-3 level on the scene. On Awake it subscribes to input and game-state events,
 * builds a GameController from the selected or named level, and clears the help flags. Every frame
 * it advances the idle-hint counter and the level timer. Board logic stays in the GameController
 * held in CurGC, which each load replaces. This class routes swipes, taps and presses to that
 * controller, or paints gems and tiles directly when edit mode is on and a preset is chosen. On a
 * win, a loss or the first destroy animation, it updates stored counters, currency and buster
 * slots and opens the matching window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;

namespace Assets.Scripts.Match3
{
	public class GameLoader : MonoBehaviour
	{
		/// <summary>
		/// Awake sets this to the most recently awoken loader, and other code reaches the loader
		/// through it.
		/// </summary>
		public static GameLoader Instance;
		public GameController CurGC;		
		public string DefaultLevel = string.Empty;
		public int DefaultLevelInt = 1;
		public bool CheckForCorrectPosition = true;
		public bool SwapColors;
		private ConfigGame _currentConfig;
		private bool _turnHelpers;
		/// <summary>
		/// Holds the skill chosen through SelectSkill. While it is SKistochka, swipes are ignored,
		/// and any skill other than None stops taps from opening the gem editor.
		/// </summary>
		private Skills _curActivSkill = Skills.None;

		public ObscuredInt Level;
		public ObscuredInt SecondId;

		public static bool InHalloween;

		public bool GameIsStart;
		private float _checktime;
		private bool _inEditMode;
		/// <summary>
		/// Counts the continues bought during this loader's life. It is logged as the stage of each
		/// purchase and, as being above zero, in the win event.
		/// </summary>
		public int ContinueGameBuyed;
		/// <summary>
		/// The first destroy animation sets this so buster slots are spent once; this class never
		/// clears it.
		/// </summary>
		private bool _isMoved;
		/// <summary>
		/// True when paying for the start succeeded, in which case RunWin adds one Hp.
		/// </summary>
		private bool _dicrease;

		void Awake()
		{
			Instance = this;
			_currentConfig = ConfigManager.GetConfig();
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			// Each listener added here is removed in OnDestroy with the same event name and type
			// arguments.
			Messenger.AddListener<int[]>(GameEvents.SwipeGem.ToString(), TryToSwipe);
			Messenger.AddListener<int>(GameEvents.LoadSessiontickByNumber.ToString(), LoadSessionByTick);			
			Messenger.AddListener<CoordinatsPair>(GameEvents.ClickOnTile.ToString(), ClickOnTile);
			Messenger.AddListener<CoordinatsPair, bool>(GameEvents.PressOnTile.ToString(), PressOnTile);
			Messenger.AddListener<int, bool>(GameEvents.ClickOnRecipe.ToString(), EditRecipe);
			Messenger.AddListener(GameEvents.ClickOnTurns.ToString(), ClickOnTurns);
			Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(), GameStateSee);
			Messenger.AddListener(GameEvents.ToggleEditMode.ToString(), ToggleEditMode);
			Messenger.AddListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);
			Messenger.AddListener<Skills>(GameEvents.DeactiveSkill.ToString(), DeselectSkill);
			// RunDefaultLevel must come before HelpsManage, which writes to the CurGC that loading
			// creates.
			RunDefaultLevel();
			HelpsManage();
		}

		void Start()
		{
			// The stored flag disables hints: when it is true, Update never accumulates idle time.
			_turnHelpers = Eprefs.GetBool(SK.DisableHelpers);
			// Start runs after Awake, so CurGC already exists when the warm-up swap is made.
			PerfomanceHack();
		}

		void OnDestroy()
		{
			Messenger.RemoveListener<int[]>(GameEvents.SwipeGem.ToString(), TryToSwipe);
			Messenger.RemoveListener<int>(GameEvents.LoadSessiontickByNumber.ToString(), LoadSessionByTick);			
			Messenger.RemoveListener<CoordinatsPair>(GameEvents.ClickOnTile.ToString(), ClickOnTile);
			Messenger.RemoveListener<CoordinatsPair, bool>(GameEvents.PressOnTile.ToString(), PressOnTile);
			Messenger.RemoveListener<int, bool>(GameEvents.ClickOnRecipe.ToString(), EditRecipe);
			Messenger.RemoveListener(GameEvents.ClickOnTurns.ToString(), ClickOnTurns);
			Messenger.RemoveListener<GameState>(GameEvents.ChangeGameState.ToString(), GameStateSee);
			Messenger.RemoveListener(GameEvents.ToggleEditMode.ToString(), ToggleEditMode);
			Messenger.RemoveListener<Skills>(GameEvents.SelectSkill.ToString(), SelectSkill);
			Messenger.RemoveListener<Skills>(GameEvents.DeactiveSkill.ToString(), DeselectSkill);
		}

		public void RunDefaultLevel()
		{
			// For an approved admin, a positive DefaultLevelInt becomes the stored level
			// selection, so the select-based load below picks it when DefaultLevel is empty.
			if (_currentConfig.AdminIsApproved() && DefaultLevelInt > 0)
			{
				Eprefs.SetInt("LevelSelectToLoad", DefaultLevelInt);
			}
			
			// Non-admins always get the selected level. An approved admin with a DefaultLevel name
			// loads that level by name and has the stored selection reset to 0.
			if (string.IsNullOrEmpty(DefaultLevel) || !_currentConfig.AdminIsApproved())
			{
				LoadLevel(LoadServerLevels.Instance.LoadLevelDataBySelect());
				return;
			}
			Eprefs.SetInt("LevelSelectToLoad", 0);
			LoadLevel(LoadServerLevels.Instance.LoadLevelByName(DefaultLevel));
		}

		/// <summary>
		/// Wraps the level settings in a new session and forwards to the session overload.
		/// </summary>
		public void LoadLevel(LevelSettings levelSettings, bool testMode = false)
		{
			var sessionStackTrace = SessionHelper.CreateSessionFromLevelSettings(levelSettings);
			LoadLevel(sessionStackTrace, testMode);
		}

		public void LoadLevel(SessionStackTrace s, bool testMode = false)
		{
			// A null session only logs and leaves the current controller in place.
			if (s == null)
			{
				Debug.Log("Lvl is empty");
				return;
			}
			// Fills in default color percentages when the level data has none.
			if (s.LvlSettings.ColorPercents == null)
			{
				s.LvlSettings.SetDefaultColorPercent();
			}
			Level = s.LvlSettings.LevelNumber;
			SecondId = s.LvlSettings.SecondId;
			// Each load builds a fresh GameController and drops the previous one; the timer and
			// idle properties below follow the new one.
			CurGC = new GameController(true, _currentConfig.SaveDebugInfo);
			CurGC.InHalloween = _currentConfig.EnableHalloween;

			// Colors are swapped only for players who are not approved admins, even when
			// SwapColors is on.
			CurGC.Init(s, CheckForCorrectPosition, SwapColors && !_currentConfig.AdminIsApproved(), _inEditMode);
			// Test mode starts play at once. Otherwise play waits behind the recipe check window
			// with GameIsStart false.
			if (testMode)
			{
				WindowManager.instance.OpenWindow(WindowNames.MainGameView);
				StartGame();
			}
			else
			{
				GameIsStart = false;
				WindowManager.instance.OpenWindow(WindowNames.RecipeCheck);
			}
		}

		public string GetLevelName()
		{
			// Example: Level 12 with SecondId 0 gives "12", and with SecondId 3 it gives "12_3".
			return SecondId == 0 ? ((int)Level).ToString() : ((int)Level) + "_" + ((int)SecondId);
		}
		private void PerfomanceHack()
		{
			CurGC.FakeSwap();
		}
		
		public void StartGame()
		{
			// The try count is read before the increment below, so it logs the number of earlier
			// starts of this level.
			AnalyticController.Instance.LogEvent(AnalyticEvents.StartNew.ToString(), new Dictionary<string, string>() { { "lvl", Level.ToString() }, { "try", Eprefs.GetInt("LevelTrys_" + Level).ToString() }, { "isWin", (Eprefs.GetInt("LevelHightScore_" + Level) > 0).ToString() }, { "help", (CurGC.InHelpRecipe || CurGC.InMultiHelp).ToString() } });
			
			_dicrease = CurrencyController.Instance.DecreaseByStart();
			Eprefs.UpdateInt("LevelTrys_" + Level, 1);
			Messenger.Broadcast(GameEvents.GameStart.ToString());
			GameIsStart = true;
			Messenger.Broadcast(GameEvents.CameraToggle.ToString(), CameraNames.NoGemMask, false);

			// A pending ads buster reward adds three turns. The flag is cleared when the first
			// destroy animation spends the buster slots.
			if (Eprefs.GetBool("AdsBusterReward"))
			{
				CurGC.AddTurnsToContinue(3);
			}
			CurGC.StartGame();
		}

		public void LoadSessionByTick(int tickId)
		{
			// Only an upper bound is checked. Example: with 5 recorded turns, ids 0 to 4 load and
			// 5 is refused with a warning.
			if (CurGC.Session.SessionsTurns.Count <= tickId)
			{
				Debug.LogWarning("Could not load id is big");
				return;
			}
			// Helper animations are stopped before the board is rewritten from the recorded turn.
			Messenger.Broadcast(GameEvents.StopAllHelpersAnim.ToString());
			var curTurn = CurGC.Session.SessionsTurns[tickId];
			CurGC.LoadDataFromTurn(curTurn);
		}

		/// <summary>
		/// These properties read and write CurGC's own fields, so they stay correct after a reload
		/// replaces the controller.
		/// </summary>
		private ObscuredBool _timerIsRun {  get { return CurGC.TimerIsRun; } set { CurGC.TimerIsRun = value; } }
		public ObscuredFloat GameTimer { get { return CurGC.GameTimer; } set { CurGC.GameTimer = value; } }
		private float _timeWithPlayerIdle { get { return CurGC.TimeWithPlayerIdle; } set { CurGC.TimeWithPlayerIdle = value; } }
		void Update()
		{
			// Idle time grows only while the player may move and hints are enabled. Once it
			// reaches the hint cooldown, it resets to zero and one available move is shown.
			// Example: with a 5 second cooldown at 60 frames a second, about 300 frames pass
			// between hints.
			if (GameIsStart && CurGC.CurGameState == GameState.CanMove && !_turnHelpers)
			{
				_timeWithPlayerIdle += Time.deltaTime;
				if (BoardVisualController.Instance.GemsHelpCooldown <= _timeWithPlayerIdle)
				{
					_timeWithPlayerIdle = 0f;
					BoardVisualController.Instance.ShowOneOfMove(CurGC.AllMoves);
				}
			}
			// The clock of a timed level runs while TimerIsRun is set: the warm-up swap at the
			// level's start sets it (as a first swipe would) and a win or a loss clears it, so it
			// runs from the start of play; at the limit the idle board is checked, which loses the
			// level.
			if (GameIsStart && _timerIsRun)
			{
				GameTimer += Time.deltaTime;
				if (GameTimer >= CurGC.CurLevelSettings.TimeToLoose && CurGC.CurGameState == GameState.CanMove) CurGC.CheckGameWinLoose();
			}
		}

		public void ToggleEditMode()
		{
			_inEditMode = !_inEditMode;
			// Entering edit mode reloads the current session in test mode and repaints it for
			// editing. Leaving writes the edited board back into the level settings and reloads
			// them normally, which reopens the recipe check window.
			if (_inEditMode)
			{
				LoadLevel(CurGC.Session, true);
				CurGC.InEditMode = _inEditMode;
				CurGC.RepaintLevel(true);
			}
			else
			{
				CurGC.CurrentBoardToLevelSettings();
				LoadLevel(CurGC.CurLevelSettings);
			}
			CurGC.InEditMode = _inEditMode;
		}

		private void ClickOnTile(CoordinatsPair c)
		{
			if (_curActivSkill == Skills.None)
			{
				if (!_inEditMode)
				{
					return;
				}
				// A plain tap opens the gem editor only in edit mode with no skill active and no
				// preset selected; with a preset, painting happens on press and swipe instead.
				if(UIButtonSelectPreset.CurPreset == null)
				Messenger.Broadcast(GameEvents.AdminGemEdit.ToString(), CurGC.CurrentBoard[c.X, c.Y],CurGC.CurTiles[c.X, c.Y]);
			}
		}

		private List<int[]> _kistochkaChainCoords = new List<int[]>();

		private void PressOnTile(CoordinatsPair c, bool isPress)
		{
			// The chain is reset on release before the edit check, so every release clears it,
			// even outside edit mode.
			if (!isPress)
			{
				_kistochkaChainCoords = new List<int[]>();
			}
			if(!_inEditMode||UIButtonSelectPreset.CurPreset == null)
				return;
			FastEdit(new int[]{ c.X, c.Y });
		}

		private void EditRecipe(int index, bool right)
		{
			if (!_inEditMode)
			{
				return;
			}
			Messenger.Broadcast(GameEvents.AdminRecipeEdit.ToString(), index, right);
		}

		private void ClickOnTurns()
		{
			if (!_inEditMode)
			{
				return;
			}
			WindowManager.instance.OpenWindow(WindowNames.AdminEditLvlSet);
		}

		private void TryToSwipe(int[] coord)
		{
			// In edit mode with a preset, a swipe paints the cell at its first two coordinates
			// instead of moving gems.
			if (_inEditMode && UIButtonSelectPreset.CurPreset != null)
			{
				FastEdit(new int[] { coord[0], coord[1] });
				return;
			}
			// The SKistochka skill takes over swipes, so none of them reach the controller.
			if(_curActivSkill == Skills.SKistochka)
				return;
			CurGC.TryToSwipe(coord);
		}

		private void FastEdit(int[] coord)
		{
			// Every painted coordinate joins the chain, even when the preset holds neither a gem
			// nor a tile.
			_kistochkaChainCoords.Add(coord);
			if(CurGC.CurLevelSettings.CoordsOfChests == null)
				CurGC.CurLevelSettings.CoordsOfChests = new List<int>();
			if (UIButtonSelectPreset.CurPreset.Gem != null)
			{
				// Chests are stored as one integer per cell, x * 10000 + y; for example, cell (3,
				// 7) is stored as 30007. A chest preset only adds this key, while any other gem
				// overwrites the cell and removes the key.
				var g = coord[0] * 10000 + coord[1];
				if (UIButtonSelectPreset.CurPreset.Gem.LogicGem.GType == GemTypes.BlockChest)
				{
					if (!CurGC.CurLevelSettings.CoordsOfChests.Contains(g))
					{
						CurGC.CurLevelSettings.CoordsOfChests.Add(g);
					}
				}
				else
				{
					CurGC.CurrentBoard[coord[0], coord[1]].CopyProperties(UIButtonSelectPreset.CurPreset.Gem.LogicGem);
					if(CurGC.CurLevelSettings.CoordsOfChests.Contains(g))
						CurGC.CurLevelSettings.CoordsOfChests.Remove(g);
				}
				BoardVisualController.Instance.GetGemByCoords(coord).SetView();
				BoardVisualController.Instance.SetDebugViewGems(CurGC.CurLevelSettings.CoordsOfChests);
			}
			if (UIButtonSelectPreset.CurPreset.Tile == null)
				return;
			// The tile part checks the board bounds before indexing CurTiles.
			if (coord[0] < 0 || coord[1] < 0 || coord[0] >= CurGC.CurTiles.GetLength(0) || coord[1] >= CurGC.CurTiles.GetLength(1))
				return;
			Tile t = CurGC.CurTiles[coord[0], coord[1]];
			// A tile that already had an auto-mover order keeps it. A tile with order 0 takes the
			// order found for it among the current tiles, and then all movers are reconnected.
			int saveOrder = t.AutoMoverOrderNum;
			t.CopyProperties(UIButtonSelectPreset.CurPreset.Tile.LogicTile);
			int findedOrder = BoardAutoMover.GetCurAutoMover(CurGC.CurTiles, t);
			t.AutoMoverOrderNum = saveOrder == 0 ? findedOrder : saveOrder;
			BoardAutoMover.AutoMoverConnect2(CurGC.CurTiles);
			TileMono tm = BoardVisualController.Instance.GetTileByCoords(coord);
			tm.SetBg();
			BoardVisualController.Instance.SetDebugViewTiles();
		}

		public bool BuyContinueGame()
		{
			// A continue is counted and logged only when the purchase succeeds. The logged stage
			// is the count before this purchase, so the first purchase logs 0.
			if (CurrencyController.Instance.BuyAdditioanlTurns())
			{
				AnalyticController.Instance.LogEvent(AnalyticEvents.BuyTurnsV3.ToString(), new Dictionary<string, string>() { { "lvl", Level.ToString() }, { "turn", CurGC.CurrentTurn.ToString() }, { "stage", ContinueGameBuyed.ToString() } });
				AchievementController.Instance.BuyContinues();
				ContinueGameBuyed++;
				return true;
			}
			return false;
		}

		void RunWin()
		{
			// A win resets the losing streak that the help checks read and adds one to this
			// level's win count.
			Eprefs.SetInt("LoseInRow", 0);
			Eprefs.UpdateInt("LevelWins_" + Level, 1);
			// Adds one Hp when the start of this level took payment.
			if (_dicrease)
			{
				CurrencyController.Instance.Hp++;
			}
			AnalyticController.Instance.LogEvent(AnalyticEvents.WinV3.ToString(), new Dictionary<string, string>() { { "lvl", Level.ToString() }, { "turn", CurGC.CurrentTurn.ToString() }, { "scorePre", CurGC.ScorePreWin.ToString() }, { "scoreAfter", CurGC.CurrentScore.ToString() }, { "uBuster", CurGC.UserBusterOnLevel.ToString() }, { "uSkill", CurGC.UserSkillOnLevel.ToString() }, { "uTurns", (ContinueGameBuyed > 0).ToString() }, { "help", (CurGC.InHelpRecipe || CurGC.InMultiHelp).ToString() } });
			WindowManager.instance.OpenWindow(WindowNames.Win);
		}

		void GameStateSee(GameState gs)
		{
			switch (gs)
			{
				case GameState.Win:
					RunWin();
					break;
				case GameState.Loose:
					// In recipe-versus-AI levels, an AI win shows the plain loss window. Other
					// losses pick their window by loss type, and any unlisted type opens the
					// end-of-turns window.
					if (CurGC.CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI && CurGC.Ltype==LoosesTypes.ByAIWin)
					{
						WindowManager.instance.OpenWindow(WindowNames.Loose);
						return;
					}
					switch (CurGC.Ltype)
					{
						case LoosesTypes.ByButterfly:
							WindowManager.instance.OpenWindow(WindowNames.Loose);
							break;
						case LoosesTypes.TimerBomb:
							WindowManager.instance.OpenWindow("TimerBomb");
							break;
						default:
							WindowManager.instance.OpenWindow(WindowNames.EndTurns);
							break;
					}
					break;
				case GameState.InDestroyAnimation:
					//В самом первом лове вызывалось много раз. сначала
					if (_isMoved)
						return;
					_isMoved = true;
					// For each of the three buster slots that is not Lock, the slot is reset to 0
					// and that buster's stock drops by one if it is above zero.
					for (int i = 0; i < 3; i++)
					{
						Busters slot = (Busters)(int)Eprefs.GetInt("BusterSlot_" + i);
						if (slot == Busters.Lock)
						{
							continue;
						}
						Eprefs.SetInt("BusterSlot_" + i, 0);
						var num = Eprefs.GetInt("Buster_" + slot);
						if (num > 0)
						{
							Debug.Log("Buster dec Buster_" + slot);
							Eprefs.UpdateInt("Buster_" + slot, -1);
						}
					}
					// Clearing the flag here, together with the slots, means later starts give no
					// bonus turns unless it is set again.
					Eprefs.SetBool("AdsBusterReward", false);
					break;
			}
		}

		public void SelectSkill(Skills ids)
		{
			_curActivSkill = ids;
		}

		public void DeselectSkill(Skills ids)
		{
			// Deselecting a skill that is not the active one leaves the active skill unchanged.
			if(_curActivSkill != ids)
				return;
			_curActivSkill = Skills.None;
		}

		public void LoadAndResave(int maxLeve)
		{
			StartCoroutine(LoadAndResaveAll(maxLeve));
		}
		/// <summary>
		/// Processes levels 1 to maxLevel one at a time, each through its own coroutine with a
		/// one-second wait; a maxLevel below 1 does nothing.
		/// </summary>
		IEnumerator LoadAndResaveAll(int maxLevel)
		{
			for (int i = 1; i <= maxLevel; i++)
			{
				yield return StartCoroutine(LoadAndReSace(i));
			}
		}

		/// <summary>
		/// Loads the level, repaints it, writes the board back into its settings and saves them
		/// under the number as text; for example, level 7 is saved as "7".
		/// </summary>
		IEnumerator LoadAndReSace(int levelNumber)
		{
			LoadLevel(LoadServerLevels.Instance.LoadLevelDataById(levelNumber));
			CurGC.RepaintLevel(true);
			CurGC.CurrentBoardToLevelSettings();	
			LoadServerLevels.SaveCurrentLevel(levelNumber + "", CurGC.CurLevelSettings);
			Debug.Log(levelNumber);
			yield return new WaitForSeconds(1);
		}
		/// <summary>
		/// Clears both help flags on the current controller; h receives the assigned false for the
		/// log.
		/// </summary>
		private void HelpsManage()
		{
			var h = CurGC.InHelpRecipe = false;
			CurGC.InMultiHelp = false;
			Debug.Log("Cur help is r " + h + " m "+ CurGC.InMultiHelp);
		}
		/// <summary>
		/// Help applies only to players at level 69 or lower who have bought nothing. In group 1 of
		/// test 10, it also needs at least six losses in a row.
		/// </summary>
		private void HelpAbTest10()
		{
			if(Level > 69)
				return;
			var fm = Eprefs.GetBool(SK.IsSomthingBuy);
			if(fm)
				return;
			var ab = Eprefs.GetInt(SK.InAbTestGroupPrefix + 10);
			var loseInRow = Eprefs.GetInt("LoseInRow");
			switch (ab)
			{
				case 1:
					if (loseInRow < 6)
					{
						return;
					}
					CurGC.InHelpRecipe = true;
					CurGC.InMultiHelp = true;
					break;
					
			}
		}
		/// <summary>
		/// Works like DefaultHelp, but only for players in a nonzero group of test 12.
		/// </summary>
		private void AbTest12Help()
		{
			if(Level > 69)
				return;
			var fm = Eprefs.GetBool(SK.IsSomthingBuy);
			if(fm)
				return;
			var ab = Eprefs.GetInt(SK.InAbTestGroupPrefix + 12);
			if (ab == 0)
				return;
			var loseInRow = Eprefs.GetInt("LoseInRow");
			// Example: at level 45, six losses in a row are needed; at level 20, three.
			if (loseInRow < (Level>39?6:3))
			{
				return;
			}
			CurGC.InHelpRecipe = true;
			CurGC.InMultiHelp = true;
		}
		/// <summary>
		/// Turns on both help flags after a losing streak for players at level 69 or lower who have
		/// bought nothing.
		/// </summary>
		private void DefaultHelp()
		{
			if(Level > 69)
				return;
			var fm = Eprefs.GetBool(SK.IsSomthingBuy);
			if(fm)
				return;
			var loseInRow = Eprefs.GetInt("LoseInRow");
			if (loseInRow < (Level>39?6:3))
			{
				return;
			}
			CurGC.InHelpRecipe = true;
			CurGC.InMultiHelp = true;
		}
	}
}
