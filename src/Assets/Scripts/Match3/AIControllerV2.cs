/*
 * Plays match-3 levels automatically to test them: it picks each move by simulating copies of a
 * GameController and scoring how the resulting board and recipe look. Batch runs load levels, play
 * whole games turn by turn on a copy, and send each turn to the move search named by CurrentAlgo.
 * Every search leaves its pick in the shared _betsMove field, which the caller then applies.
 * Outcomes update the _wins, _looses and _loosePredicts counters and are appended as lines to text
 * files under the persistent data path. Progress travels as AdminMessage broadcasts that this
 * component gathers into one label, and long searches yield once CheckBalancer's 50 ms slice runs
 * out. FindBestMoveChallange instead scores each move once with AiConfig weights and hands its
 * choice to a callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Tormenex;
using UnityEngine;
using Random = UnityEngine.Random;
using ServerStuff;

namespace Assets.Scripts.Match3
{
	public class AIControllerV2 : UnityEngine.MonoBehaviour
	{
		/// <summary>
		/// Move-search strategies that the UI toggles choose between. SimulateSingleMove and
		/// FullGameSimulateByAlgo map each value to a search coroutine. ByCountW has no case in
		/// either switch, so selecting it throws "Not found algo".
		/// </summary>
		public enum TypeMontecarlo {
			ByCountW = 0,
			ByTurnW = 1,
			ByRecipeCollect = 2,
			ByRecipeCollectPlusCheckPos = 3,
			ByRecipeCollectFakes = 4,
			ByRecipePriority = 5,
			ByRecipePriorityFakes = 6,
			RecursiveBrutForce = 7,
			TheSimple = 8,
			TheSimpleF = 9
		}

		private static AIControllerV2 _sInstance;
		public static AIControllerV2 Instance
		{
			get { return _sInstance; }
		}

		public List<TypeMontecarlo> AISearchAlgo;
		public TypeMontecarlo CurrentAlgo = TypeMontecarlo.RecursiveBrutForce;
		public List<UIToggle> AISearchAlgoToggles;
		public UIToggle HallowenToggle;
		public UIToggle MultiHelpToggle;
		public UIToggle HelpRecipeToggle;
		public UIToggle DiagBusterToggle;
		public UIToggle BliniBusterToggle;
		public UIToggle MultiColorBusterToggle;

		public UILabel LabelOutMessageText;

		/// <summary>
		/// Real-time mark of the start of the current work slice, which CheckBalancer compares
		/// against.
		/// </summary>
		private float _startTime;
		private DateTime _epochStart;
		private double _timestamp;
		private GameController _curSimulatedGC;

		private string _fileName = "No File Name";
		private int _wins;
		private int _looses;
		private int _loosePredicts;
		/// <summary>
		/// Result slot shared by every move search: each search overwrites it with its pick, and
		/// callers read it right after the search coroutine finishes.
		/// </summary>
		private MatchPoint _betsMove;
		private MatchPoint _bestMp;
		private Dictionary<TypeMontecarlo, UIToggle> _typeToggle = new Dictionary<TypeMontecarlo, UIToggle>();
		public AiConfig Config;
		/// <summary>
		/// Number of full games per batch. A non-numeric entry in SetCountGames sets it to 0,
		/// because int.TryParse writes 0 on failure.
		/// </summary>
		public int _countGames = 1000;
		public int _iterations = 20;
		/// <summary>
		/// Number of moves each random playout makes in MontecarloFindTurnR and
		/// MontecarloFindTurnRC. It is separate from the per-game turn limit.
		/// </summary>
		public int _randomGameDepth = 3;
		/// <summary>
		/// Status text by slot key. Each key holds only its latest message, and the label shows all
		/// of them in ascending key order.
		/// </summary>
		private Dictionary<int, string> _adminMessages = new Dictionary<int, string>();
		/// <summary>
		/// -1 means unset, and TestAll then replaces it with a default. A failed parse leaves 0,
		/// not -1.
		/// </summary>
		private int _lvlFrom = -1;
		private int _lvlTo = -1;
		private string _clvl = "8,12,15,18,21,26,29,31,35,36,41,42,51";

		/// <summary>
		/// Counts consecutive FindBestChallangeAsync calls with countTryes set that began with the
		/// same number of player recipe items (_lastr). Prediction turns on only after it passes 2.
		/// </summary>
		private int _tryes = 0;
		private int _lastr = 0;
		/// <summary>
		/// Extra turns added to a level's limit during batch games, so the simulation can keep
		/// playing and still record wins that come after the real limit.
		/// </summary>
		private int addTurnsToAnalyze = 5;
		
		/// <summary>
		/// Penalty weight per bomb timer value for BombSpecial. A smaller timer has a larger
		/// weight, and timers above 6 carry no penalty.
		/// </summary>
		private Dictionary<int, float> _bombWeights = new Dictionary<int, float>()
		{
			{1, 2.0f},
			{2, 1.0f},
			{3, 0.50f},
			{4, 0.25f},
			{5, 0.1f},
			{6, 0.05f},
		};

		/// <summary>
		/// Weights for gaining special gems, used by SpecialDelta when scoring a simulated board.
		/// </summary>
		public float ScoreForFake = 0.1f;
		public float ScoreForSp = 1f;
		public float ScoreForCross = 3f;
		public float ScoreForMult = 5f;

		/// <summary>
		/// Keeps a single instance. A later copy destroys its own GameObject, so Init runs only for
		/// the first instance.
		/// </summary>
		private void Awake()
		{
			if (_sInstance == null)
			{
				_sInstance = this;
				_sInstance.Init();
			}
			else
			{
                Debug.LogWarning("SINGLTONE DESTROY - some times this problem");
                Destroy(gameObject);
			}
		}

		/// <summary>
		/// Pairs toggles with algorithm types and resets some debug toggles. The toggle reset
		/// happens only when a UIWindowDebug window exists.
		/// </summary>
		private void Init()
		{
			// Pairs by index, so AISearchAlgo must have at least as many entries as
			// AISearchAlgoToggles.
			for (int i = 0; i < AISearchAlgoToggles.Count; ++i)
			{
				var type = AISearchAlgo[i];
                _typeToggle[type] = AISearchAlgoToggles[i];
				
			}

			var s = WindowManager.instance.GetWindowByName(WindowNames.DebugWindow);
			var DebugWindow = s as UIWindowDebug;
			// Returns early when the debug window is missing or isn't a UIWindowDebug, and the
			// three toggles then keep their values.
			if (!DebugWindow)
				return;

			HallowenToggle.value = false;
			MultiHelpToggle.value = false;
			HelpRecipeToggle.value = false;
			
		}

		public void SetFileName(string newFileName)
		{
			_fileName = newFileName;
		}

		/// <summary>
		/// Looks up the algorithm bound to the toggle. A toggle that isn't registered leaves
		/// CurrentAlgo unchanged.
		/// </summary>
		public void SetNewTypeGame(UIToggle toggle)
		{
			foreach (var t in _typeToggle)
			{
				if (t.Value == toggle)
				{
					CurrentAlgo = t.Key;
					break;
				}
			}
		}

		public void SetCountGames(string newCountGames)
		{
			int.TryParse(newCountGames, out _countGames);
		}

		public void SetIterations(string newIterations)
		{
			int.TryParse(newIterations, out _iterations);
		}

		public void SetRandomGameDepth(string randomGameDepth)
		{
			int.TryParse(randomGameDepth, out _randomGameDepth);
		}

		public void SetHalloween(bool state)
		{
		}

		public void SetMultiHelp(bool state)
		{
		}

		public void SetRecipeHelp(bool state)
		{
		}

		public void SetBusterDiag(bool state)
		{
		}

		public void SetBusterBlini(bool state)
		{
		}

		public void SetBusterMult(bool state)
		{
		}

		public void StartAlgo()
		{
			Debug.Log("Start " + CurrentAlgo + " games " + _countGames + " filename " + _fileName);
			MontecarloCheckGames(_countGames, _iterations, Players.Player1, CurrentAlgo);
		}

		/// <summary>
		/// Works on a copy of the live controller, so the live board is untouched. Only _betsMove
		/// changes and gets logged.
		/// </summary>
		public void StartSingleTurnAlgo()
		{
			Debug.Log("Start single" + CurrentAlgo);

			var gc = GameLoader.Instance.CurGC;
			StartCoroutine(SimulateSingleMove(gc, _iterations, Players.Player1, CurrentAlgo));
		}

		/// <summary>
		/// Subscribes while enabled so that broadcasts from any coroutine here, and from elsewhere,
		/// reach the label. OnDisable removes the same two handlers.
		/// </summary>
		protected void OnEnable()
		{
			ClearMessages();
			Messenger.AddListener<int, string>(GameEvents.AdminMessage.ToString(), SetMessage);
			Messenger.AddListener(GameEvents.AdminMessageClear.ToString(), ClearMessages);
			
		}

		protected void OnDisable()
		{
			ClearMessages();
			Messenger.RemoveListener<int, string>(GameEvents.AdminMessage.ToString(), SetMessage);
			Messenger.RemoveListener(GameEvents.AdminMessageClear.ToString(), ClearMessages);
		}

		/// <summary>
		/// Replaces the dictionary without touching the label text, so the old text stays visible
		/// until the next SetMessage.
		/// </summary>
		private void ClearMessages()
		{
			_adminMessages = new Dictionary<int, string>();
		}

		private void SetMessage(int key, string m)
		{
			_adminMessages[key] = m;
			LabelOutMessageText.text = FromatMessage();
		}

		/// <summary>
		/// Joins messages in key order. For example, key -1 "l 5" and key 1 " Game 3/10 ..." give
		/// "l 5 Game 3/10 ...".
		/// </summary>
		private string FromatMessage()
		{
			string resultText = string.Empty;

			var keys = _adminMessages.Keys.ToList();
			keys.Sort();
			foreach (var k in keys)
			{
				resultText += _adminMessages[k];
			}
			return resultText;
		}

		public void SetTestLvlFrom(string input)
		{
			int.TryParse(input, out _lvlFrom);
		}

		public void SetTestLvlTo(string input)
		{
			int.TryParse(input, out _lvlTo);
		}

		public void StartAIVisualPlay()
		{
			Debug.Log("StartAIVisualPlay " + CurrentAlgo);
			StartCoroutine(AiVisual());
		}

		/// <summary>
		/// Plays the loaded level move by move on the live controller. Each move is chosen on a
		/// copy and then applied to the real board.
		/// </summary>
		private IEnumerator AiVisual()
		{
			var i = GameLoader.Instance.Level;
			GameLoader.Instance.ToggleEditMode();
			yield return new WaitForSeconds(5f);
			SetFileName(CurrentAlgo + "_vis_" + i);

			// Loops until the live game reaches Win or Loose. Any other state, such as animations
			// still running, is polled again after one second.
			do
			{
				var state = GameLoader.Instance.CurGC.CurGameState;
				switch (state)
				{
					case GameState.Win:
					{
						Debug.LogWarning("win");
						yield break;
					}
					case GameState.Loose:
					{
						Debug.LogWarning("loose");
						yield break;
					}
					// SwapByMove uses the _betsMove that SimulateSingleMove just set, so this
					// order must hold.
					case GameState.CanMove:
                    {
						var gc = GameLoader.Instance.CurGC;
						yield return StartCoroutine(SimulateSingleMove(gc, _iterations, Players.Player1, CurrentAlgo));
						GameLoader.Instance.CurGC.SwapByMove(_betsMove);
						break;
                    }
                    default:
					{
						yield return new WaitForSeconds(1f);
						break;
					}
				}

			} while (true);
		}

		public void SetCustomLevel(string lvls)
		{
			_clvl = lvls;
		}

		public void TestAllCustomLevels()
		{
			StartCoroutine(TestAllCustom());
		}

		/// <summary>
		/// Runs a full batch for each comma-separated level id in _clvl, one level after another.
		/// Each batch starts only after the level has loaded and five seconds have passed.
		/// </summary>
		private IEnumerator TestAllCustom()
		{
			var array = _clvl.Split(',');

			foreach (var l in array)
			{
				int lvl;
				// An entry that fails to parse loads level 0.
				int.TryParse(l, out lvl);

				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), -1, "l " + lvl);

				GameLoader.Instance.ToggleEditMode();
				GameLoader.Instance.LoadLevel(LoadServerLevels.Instance.LoadLevelDataById(lvl), false);
				yield return new WaitForSeconds(5f);
				SetFileName(CurrentAlgo + "_" + lvl);

				// clear is false, so the "l" line in slot -1 stays visible throughout the batch.
				yield return StartCoroutine(MontecarloCheckGamesC(
				                            _countGames, _iterations, Players.Player1, CurrentAlgo, false));
			}
		}

		public void TestFromTestFolder()
		{
			StartCoroutine(TestAllFromTestFolder());
		}

		/// <summary>
		/// Runs a batch for every file in the TestFolder directory under the persistent data path.
		/// The folder is created when missing, and the run then reports that no levels were found.
		/// </summary>
		private IEnumerator TestAllFromTestFolder()
		{
			string sourceDirName = System.IO.Path.Combine(Application.persistentDataPath, "TestFolder");
			DirectoryInfo dir = new DirectoryInfo(sourceDirName);
			if (!dir.Exists)
			{
				Directory.CreateDirectory(sourceDirName);
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), -1, "test folder created");
			}
			FileInfo[] files = dir.GetFiles();
			if (files.Length == 0)
			{
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 0, " Levels for test not found");
			}

			foreach (FileInfo file in files)
			{
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), -1, "l " + file.Name);

				GameLoader.Instance.ToggleEditMode();
				GameLoader.Instance.LoadLevel(LoadServerLevels.Instance.LoadLevelByPath(System.IO.Path.Combine(sourceDirName, file.Name)), false);
				yield return new WaitForSeconds(5f);

				SetFileName(CurrentAlgo + "_" + file.Name);

				yield return StartCoroutine(MontecarloCheckGamesC(
				                            _countGames, _iterations, Players.Player1, CurrentAlgo, false));
			}
		}

		public void TestAllStandartLevels()
		{
			StartCoroutine(TestAll());
		}

		/// <summary>
		/// Runs batches for the standard levels from _lvlFrom up to _lvlTo. The upper bound is
		/// excluded, and unset bounds become 1 and 75, so levels 1 to 74 run.
		/// </summary>
		public IEnumerator TestAll()
		{
			// The defaults are written back into the fields, so a later run keeps using them until
			// new bounds are set.
			if (_lvlFrom == -1)
			{
				_lvlFrom = 1;
			}

			if (_lvlTo == -1)
			{
				_lvlTo = 75;
			}

			for (int i = _lvlFrom; i < _lvlTo; i++)
			{
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), -1, "l " + i);

				GameLoader.Instance.ToggleEditMode();
				GameLoader.Instance.LoadLevel(LoadServerLevels.Instance.LoadLevelDataById(i), false);
				yield return new WaitForSeconds(5f);
				SetFileName(CurrentAlgo + "_" + i);

				yield return StartCoroutine(MontecarloCheckGamesC(
					_countGames, _iterations, Players.Player1, CurrentAlgo, false));
			}
		}

		/// <summary>
		/// Returns true at most once per 50 ms of real time and restarts the slice when it does.
		/// Callers yield a frame on true, so long searches keep the app responsive. For example,
		/// with calls every 10 ms, roughly every fifth call returns true.
		/// </summary>
		private bool CheckBalancer()
		{
			if (Time.realtimeSinceStartup - _startTime > 0.05f)
			{
				_startTime = Time.realtimeSinceStartup;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Restarts the time slice and records the start time in seconds from a fixed epoch.
		/// StopBalancer subtracts from the same epoch, so only the elapsed time matters.
		/// </summary>
		private void StartBalancer()
		{
			_startTime = Time.realtimeSinceStartup;
			_epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			_timestamp = (System.DateTime.UtcNow - _epochStart).TotalSeconds;
		}

		/// <summary>
		/// Shows the elapsed seconds, rounded to two decimals, in status slot 10.
		/// </summary>
		private void StopBalancer()
		{
			double newTimestamp = (System.DateTime.UtcNow - _epochStart).TotalSeconds;
			double delta = newTimestamp - _timestamp;
			Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 10, " Time to done " + Math.Round(delta, 2));
			
		}

		/// <summary>
		/// Chooses one move for the controller's current position with the given algorithm and
		/// leaves it in _betsMove. The search runs on _curSimulatedGC, a copy with visuals and edit
		/// mode switched off.
		/// </summary>
		private IEnumerator SimulateSingleMove(GameController gc, int iterations,
		                                       Players p = Players.Player1,
		                                       TypeMontecarlo t = TypeMontecarlo.ByTurnW)
		{
			StartBalancer();

			_curSimulatedGC = gc.CreateCopy(true, false);
			_curSimulatedGC.GenerateVisual = false;
			_curSimulatedGC.InEditMode = false;

			switch (t)
			{
				case TypeMontecarlo.ByTurnW:
				{
					// Yielding the nested IEnumerator makes Unity run it to completion before this
					// coroutine continues. The playout depth here is the copy's TurnToLoose() plus
					// 5.
					yield return (MontecarloFindTurnW(
						_curSimulatedGC, iterations, _curSimulatedGC.TurnToLoose() + 5, p));
					break;
				}

				case TypeMontecarlo.ByRecipeCollect:
				{
					yield return (MontecarloFindTurnR(
						_curSimulatedGC, iterations, false, false, p));
					break;
				}

				case TypeMontecarlo.ByRecipeCollectPlusCheckPos:
				{
					yield return (MontecarloFindTurnR(
						_curSimulatedGC, iterations, false, true, p));
					break;
				}

				case TypeMontecarlo.ByRecipeCollectFakes:
				{
					yield return (MontecarloFindTurnR(
						_curSimulatedGC, iterations, true, false, p));
					break;
				}

				case TypeMontecarlo.ByRecipePriority:
				{
					yield return (MontecarloFindTurnRC(
						_curSimulatedGC, iterations, false, p));
					break;
				}

				case TypeMontecarlo.ByRecipePriorityFakes:
				{
					yield return (MontecarloFindTurnRC(
						_curSimulatedGC, iterations, true, p));
					break;
				}

				case TypeMontecarlo.RecursiveBrutForce:
				{
					yield return (FindBestRecursiveMove(_curSimulatedGC, p));
					break;
				}

				case TypeMontecarlo.TheSimple:
				{
					yield return (FindBestSingle(
						_curSimulatedGC, iterations, false, p));
					break;
				}

				case TypeMontecarlo.TheSimpleF:
				{
					yield return (FindBestSingle(
						_curSimulatedGC, iterations, true, p));
					break;
				}

				default:
					throw new Exception("Not found algo");
			}

			Debug.Log("------Move to do " + _betsMove);
		}

		private void MontecarloCheckGames(int countGames = 100, int iterations = 5,
		                                  Players p = Players.Player1,
		                                  TypeMontecarlo t = TypeMontecarlo.ByTurnW)
		{
			StartCoroutine(MontecarloCheckGamesC(countGames, iterations, p, t));
		}

		/// <summary>
		/// Plays countGames full games of the loaded level and shows running loss and
		/// wrong-prediction percentages. During the batch the shared level settings carry the turn
		/// limit plus addTurnsToAnalyze, and the limit is restored at the end.
		/// </summary>
		private IEnumerator MontecarloCheckGamesC(int countGames, int iterations = 100,
		                                          Players p = Players.Player1,
		                                          TypeMontecarlo t = TypeMontecarlo.ByTurnW,
		                                          bool clear = true)
		{
			// Read once before the loop, so the restore at the end uses the original limit even
			// though each game rewrites the shared settings.
			int depth = GameLoader.Instance.CurGC.CurLevelSettings.TurnToLoose;
			depth += addTurnsToAnalyze;
			for (int i = 0; i < countGames; ++i)
			{
				float wr = 0;
				float wrp = 0;
				// Skipped on the first game so it doesn't divide by zero. Each finished game adds
				// to _wins or _looses, so the sum is at least 1 afterwards.
				if (i > 0)
				{
					// Truncated to a whole percent. For example, 3 losses and 7 wins give 30.
					// Nothing in this class resets the counters, so the figures cover every game
					// since the component started.
					wr = (int)(_looses / (float)(_wins + _looses) * 100f);
					wrp = (int)(_loosePredicts / (float)(_wins + _looses) * 100f);
				}

				if (clear)
					Messenger.Broadcast(GameEvents.AdminMessageClear.ToString());
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 1, " Game " + i + "/" + countGames + " loose " + wr + "% loosePredict " + wrp + "% ");
				yield return StartCoroutine(FullGameSimulateByAlgo(
					GameLoader.Instance.CurGC, iterations, depth, p, t));
			}

			// Puts the level's own limit back on the shared level settings when the batch ends.
			// This undoes the extension that FullGameSimulateByAlgo writes through the copies,
			// which share the settings.
			var ls = GameLoader.Instance.CurGC.CurLevelSettings;
			ls.TurnToLoose = depth - addTurnsToAnalyze;
		}
		
		/// <summary>
		/// Plays one whole game on a fresh copy, choosing every move with the selected algorithm.
		/// It records the turn count and scores of a win, or -1, in the result file.
		/// </summary>
		private IEnumerator FullGameSimulateByAlgo(
			GameController gc, int iterations, int maxTurnDepth,
			Players p = Players.Player1,
			TypeMontecarlo t = TypeMontecarlo.ByTurnW)
		{
			StartBalancer();
			_curSimulatedGC = gc.CreateCopy(true, false);
			_curSimulatedGC.RecreateBoardFromSettings();
			_curSimulatedGC.GenerateVisual = false;
			// Applies the extended limit to the settings that the copy shares with the level, so
			// the simulation can go past the level's real limit.
			_curSimulatedGC.CurLevelSettings.TurnToLoose = maxTurnDepth;
			_curSimulatedGC.CheckLevelForCorrectStartPosition();

			// Turns run from 1 to maxTurnDepth. Each search receives the copy as it stands after
			// all earlier moves.
			for (int ti = 1; ti <= maxTurnDepth; ti++)
			{
				_betsMove = null;
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 
				                    2, string.Format(" Turn {0}/{2} r{1}", ti,
				                                              RecipeHelper.CountItemsInRecipe(_curSimulatedGC.FirstRecipe),
				                                    maxTurnDepth));

				switch (t)
				{
					case TypeMontecarlo.ByTurnW:
					{
						yield return MontecarloFindTurnW(_curSimulatedGC, iterations,
						                                 maxTurnDepth - ti, p);
						break;
					}

					case TypeMontecarlo.ByRecipeCollect:
					{
						yield return MontecarloFindTurnR(_curSimulatedGC, iterations,
						                                 false, false, p);
						break;
					}

					case TypeMontecarlo.ByRecipeCollectPlusCheckPos:
					{
						yield return MontecarloFindTurnR(_curSimulatedGC, iterations,
						                                 false, true, p);
						break;
					}

					case TypeMontecarlo.ByRecipeCollectFakes:
					{
						yield return MontecarloFindTurnR(_curSimulatedGC, iterations,
						                                 true, false, p);
						break;
					}

					case TypeMontecarlo.ByRecipePriority:
					{
						yield return MontecarloFindTurnRC(_curSimulatedGC, iterations,
						                                  false, p);
						break;
					}

					case TypeMontecarlo.ByRecipePriorityFakes:
					{
						yield return MontecarloFindTurnRC(_curSimulatedGC, iterations,
						                                  true, p);
						break;
					}

					case TypeMontecarlo.TheSimple:
					{
						yield return FindBestSingle(_curSimulatedGC, iterations,
						                            false, p);
						break;
					}

					case TypeMontecarlo.TheSimpleF:
					{
						yield return FindBestSingle(_curSimulatedGC, iterations,
						                            true, p);
						break;
					}

					case TypeMontecarlo.RecursiveBrutForce:
					{
						yield return FindBestRecursiveMove(_curSimulatedGC, p);
						break;
					}

					default:
						throw new Exception("Not found algo");
				}

				// Each search returns without a pick when it has no moves to compare or, in some
				// searches, when no score beats the starting value. The game then stops with an
				// exception after logging the board.
				if (_betsMove == null)
				{
					Debug.LogWarning("_betsMove is null");
					_curSimulatedGC.PrintCurLevel();
					throw new Exception("_bestMp is null");
				}

				_curSimulatedGC.SwapByMove(_betsMove);

				// Falls back to a dated name only when _fileName is empty. Its initial value is
				// "No File Name", so by default every game appends to that file.
				string fileName = string.IsNullOrEmpty(_fileName)
					? GameLoader.Instance.Level + "_" +
					DateTime.Now.ToString("yyyy_MM_dd") + (int) t + "_monte.txt"
					: _fileName;

				switch (_curSimulatedGC.CurGameState)
				{
					case GameState.Win:
					{
						// A loss is also predicted when the win took more turns than the estimate
						// from CheckForUserWin, taken on the level's own limit.
						_curSimulatedGC.CurLevelSettings.TurnToLoose = maxTurnDepth - addTurnsToAnalyze;
						if (ti > CheckForUserWin(_curSimulatedGC.CurLevelSettings))
						{
							_loosePredicts++;
						}

						// A win after the level's real limit still counts as a loss. For example,
						// with a limit of 20 and a depth of 25, a win on turn 22 gives 25 - 22 =
						// 3, which is below 5, so it is a loss, while a win on turn 20 leaves
						// exactly 5 and counts as a win.
						if (maxTurnDepth - ti < addTurnsToAnalyze)
						{
							_looses++;
						}
						else
						{
							_wins++;
						}

						// Writes the win line as "turn;ScorePreWin;CurrentScore".
						WriteResult(fileName, ti + ";" + _curSimulatedGC.ScorePreWin + ";" + _curSimulatedGC.CurrentScore);
						yield break;
					}
					case GameState.Loose:
					{
						_looses++;
						_loosePredicts++;
						WriteResult(fileName, "-1;0;0");
						yield break;
					}

					default:
					{
						break;
					}
				}
			}
			
			// Reached when no win or loss came within maxTurnDepth turns. This counts as both a
			// loss and a wrong prediction and writes "-1".
			_looses++;
			_loosePredicts++;
			WriteResult(string.IsNullOrEmpty(_fileName)
				? GameLoader.Instance.Level + "_" + DateTime.Now.ToString("yyyy_MM_dd") + (int) t + "_monte.txt"
				: _fileName, "-1");
		}

		/// <summary>
		/// Estimates the number of turns within which a user should win. Levels with butterflies
		/// get the limit plus 5. Other levels lose turns for tiles, recipe size, delivery items and
		/// the limit itself. For example, with a limit of 30, a tile count of 59, 45 recipe items,
		/// 2 delivery recipe items and 3 delivery gems: 3 + (int)sqrt(20)*3 = 12 + (59-40)/9 = 2 +
		/// (int)1.5 = 1 gives 18, so the estimate is 12.
		/// </summary>
		public static int CheckForUserWin(LevelSettings ls)
		{
			var turnToLoose = ls.TurnToLoose;
			if (ls.LevelButterflys.Count == 0)
			{
				int countTileCreatorsAndBonusPoints = 0;
				foreach (var tile in ls.Tiles)
				{
					// Every tile that isn't None adds 1, a Cookie1 tile adds 1 more and a Cookie2
					// tile adds 2 more.
					if (tile.TileType != TileTypes.None) countTileCreatorsAndBonusPoints++;
					if (tile.TileType == TileTypes.Cookie1) countTileCreatorsAndBonusPoints++;
					if (tile.TileType == TileTypes.Cookie2) countTileCreatorsAndBonusPoints += 2;
				}

				int turnAdditional = 0;

				turnAdditional += RecipeHelper.CountItemsInRecipe(ls.Recipe) / 15;

				int sumSelfP = 0;
				foreach (var ri in ls.Recipe)
				{
					if (ri.ParamItem.IsDelivery())
					{
						sumSelfP += ri.CountItem;
					}
				}

				int dcount = 0;
				foreach (var gem in ls.BoardGems)
				{
					if (gem.IsDelivery())
					{
						dcount++;
					}
				}

				// The square root is applied only while the limit exceeds five turns per delivery
				// recipe item. The cast truncates the root before it is multiplied by the number
				// of delivery gems.
				if (sumSelfP > 0)
				{
					var turnToRemove = turnToLoose - 5 * sumSelfP;

					if (turnToRemove > 0)
					{
						turnAdditional += (int) Mathf.Sqrt(turnToRemove) * dcount;
					}
				}

				// Integer division truncates toward zero, so a tile count below 40 can add turns
				// back. For example, 20 tiles give -20/9 = -2.
				turnAdditional += (countTileCreatorsAndBonusPoints - 40) / 9;
				turnAdditional += (int) (0.05f * turnToLoose);
				turnToLoose -= turnAdditional;
			}
			else
			{
				turnToLoose += 5;
			}
			return turnToLoose;
		}

		/// <summary>
		/// Picks the move whose random playouts finish the recipe in the fewest turns, summed over
		/// all iterations. RandomGameT returns the 0-based turn of completion, or maxTurnDepth when
		/// the recipe is not finished.
		/// </summary>
		private IEnumerator MontecarloFindTurnW(
			GameController gc, int iterations, int maxTurnDepth, 
			Players p = Players.Player1)
		{
			GameController gcn = gc.CreateCopy(true, false);
			gcn.CurPlayer = p;
	  
			// The lowest sum wins. A move is chosen only when its sum is below 10000, and on ties
			// the earliest move in AllMoves is kept.
			int bestWins = 10000;
			_betsMove = null;

			// Every move shares the same copy gcn; each random game starts with the move itself.
			for (int index = 0; index < gc.AllMoves.Count; index++)
			{
				MatchPoint move = gc.AllMoves[index];
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 3, string.Format(" mchek {0}/{1}", index, gc.AllMoves.Count));
				int wins = 0;
				for (int i = 0; i < iterations; ++i)
				{
					Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 4, string.Format(" game {0}/{1}", i, iterations));
					// For example, three playouts returning 2, 4 and 10 give this move a sum of
					// 16.
					wins += RandomGameT(gcn, maxTurnDepth, move);
					if (CheckBalancer())
					{
						yield return new WaitForEndOfFrame();
					}
				}

				if (bestWins > wins)
				{
					bestWins = wins;
					_betsMove = move;
				}
			}
		}


		/// <summary>
		/// Picks the move that leaves the fewest recipe items after short random playouts of
		/// _randomGameDepth moves. With usePluse, the special gems on the final board are
		/// subtracted as well.
		/// </summary>
		private IEnumerator MontecarloFindTurnR(
			GameController gc, int iterations, bool useFakes = false, bool usePluse = false,
			Players p = Players.Player1)
		{
			GameController gcn = gc.CreateCopy(true, false);
			gcn.GenerateFakeGem = useFakes;
			gcn.CurPlayer = p;

			float minRescipeItems = 10000;
			_betsMove = null;

			for (int index = 0; index < gc.AllMoves.Count; index++)
			{
				MatchPoint move = gc.AllMoves[index];
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 3, string.Format(" mchek {0}/{1}", index, gc.AllMoves.Count));
				float recipeItems = 0;
				for (int i = 0; i < iterations; ++i)
				{
					Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 4, string.Format(" game {0}/{1}", i, iterations));
					recipeItems += RandomGameR(gcn, _randomGameDepth, usePluse, move);
					if (CheckBalancer())
					{
						yield return new WaitForEndOfFrame();
					}
				}

				Debug.Log("recipeCount " + recipeItems + " move " + move);
				// The lowest total wins, and ties keep the earlier move.
				if (recipeItems < minRescipeItems)
				{
					minRescipeItems = recipeItems;
					_betsMove = move;
					Debug.Log("Best");
				}
			}
		}

		/// <summary>
		/// Picks the move with the highest cumulative recipe progress over its playouts, where
		/// early progress counts for more. See RandomGameRecipeComulitive.
		/// </summary>
		private IEnumerator MontecarloFindTurnRC(
			GameController gc, int iterations, bool useFakes = false,
			Players p = Players.Player1)
		{
			GameController gcn = gc.CreateCopy(true, false);
			gcn.GenerateFakeGem = useFakes;
			gcn.CurPlayer = p;
			// Starting at -1 lets the first move with a total of 0 or more be chosen. After that,
			// ties keep the earlier move.
			float minRescipeItems = -1;
			_betsMove = null;

			for (int index = 0; index < gc.AllMoves.Count; index++)
			{
				MatchPoint move = gc.AllMoves[index];
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 3, string.Format(" mchek {0}/{1}", index, gc.AllMoves.Count));
				float score = 0;
				for (int i = 0; i < iterations; ++i)
				{
					Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 4, string.Format(" game {0}/{1}", i, iterations));
					score += RandomGameRecipeComulitive(gcn, _randomGameDepth, move);
					if (CheckBalancer())
					{
						yield return new WaitForEndOfFrame();
					}
				}

				Debug.Log("recipeCount " + score + " move " + move);
				if (score > minRescipeItems)
				{
					minRescipeItems = score;
					_betsMove = move;
					Debug.Log("Best");
				}
			}
		}

		/// <summary>
		/// Plays random moves on its own copy and reports whether the current player's recipe runs
		/// out within maxTurnDepth moves.
		/// </summary>
		private bool RandomGameW(GameController gc, int maxTurnDepth)
		{
			GameController gcn = gc.CreateCopy(true, false);

			for (int i = 0; i < maxTurnDepth; i++)
			{
				// Random.Range with ints excludes the upper bound, so any index in AllMoves can
				// come up. The copy needs at least one move available.
				MatchPoint move = gcn.AllMoves[Random.Range(0, gcn.AllMoves.Count)];
				gcn.SwapByMove(move);

				int itemsCount = RecipeHelper.CountItemsInRecipe(gcn.CurPlayer == Players.Player1 ? gcn.FirstRecipe : gcn.SecondRecipe);
				if (itemsCount == 0)
				{
					return true;
				}
			}

			return false;
		}
		
		/// <summary>
		/// Works like RandomGameW but returns a count. The result is the 0-based index of the move
		/// that empties the recipe, so finishing on the forced first move returns 0, and
		/// maxTurnDepth is returned when the recipe never empties.
		/// </summary>
		private int RandomGameT(GameController gc, int maxTurnDepth, MatchPoint firstMove = null)
		{
			GameController gcn = gc.CreateCopy(true, false);

			for (int i = 0; i < maxTurnDepth; i++)
			{
				MatchPoint move = i == 0 && firstMove != null ? firstMove : gcn.AllMoves[Random.Range(0, gcn.AllMoves.Count)];
				gcn.SwapByMove(move);

				int itemsCount = RecipeHelper.CountItemsInRecipe(gcn.CurPlayer == Players.Player1 ? gcn.FirstRecipe : gcn.SecondRecipe);
				if (itemsCount == 0)
				{
					return i;
				}
			}

			return maxTurnDepth;
		}
		
		/// <summary>
		/// Makes maxTurnDepth moves, forcing firstMove first, and returns the current player's
		/// remaining recipe items. With usePositionCheck, the CheckBoardForGood points are
		/// subtracted, so a lower result is better.
		/// </summary>
		private int RandomGameR(GameController gc, int maxTurnDepth = 5, bool usePositionCheck = false, MatchPoint firstMove = null)
		{
			GameController gcn = gc.CreateCopy(true, false);

			for (int i = 0; i < maxTurnDepth; i++)
			{
				MatchPoint move = i == 0 && firstMove != null ? firstMove : gcn.AllMoves[Random.Range(0, gcn.AllMoves.Count)];
				gcn.SwapByMove(move);
			}

			return RecipeHelper.CountItemsInRecipe(gcn.CurPlayer == Players.Player1 ? gcn.FirstRecipe : gcn.SecondRecipe) - 
				(usePositionCheck ? CheckBoardForGood(gcn.CurrentBoard) : 0);
		}

		/// <summary>
		/// Adds the recipe progress after each move, weighted by how many moves remained. For
		/// example, with depth 3, a start of 10 items and 8, 8 and 5 left after the moves, the
		/// result is 2*3 + 2*2 + 5*1 = 15.
		/// </summary>
		private float RandomGameRecipeComulitive(GameController gc, int maxTurnDepth = 5, MatchPoint firstMove = null)
		{
			GameController gcn = gc.CreateCopy(true, false);
			float resultScore = 0;

			int defCount = RecipeHelper.CountItemsInRecipe(
				gcn.CurPlayer == Players.Player1 ? gcn.FirstRecipe : gcn.SecondRecipe);

			for (int i = 0; i < maxTurnDepth; i++)
			{
				MatchPoint move = i == 0 && firstMove != null ? firstMove : gcn.AllMoves[Random.Range(0, gcn.AllMoves.Count)];
				gcn.SwapByMove(move);

				int itemsCount = RecipeHelper.CountItemsInRecipe(
					gcn.CurPlayer == Players.Player1 ? gcn.FirstRecipe : gcn.SecondRecipe);

				resultScore += (defCount - itemsCount)*(maxTurnDepth - i);
			}


			return resultScore;
		}
		
		/// <summary>
		/// Searches in up to three stages and leaves its pick in _betsMove. Stage one scores each
		/// single move. Stage two runs only when no single move scores above 5 and scores every
		/// pair of moves, keeping the first move of the best pair. Stage three runs when no pair
		/// beat -100.
		/// </summary>
		private IEnumerator FindBestRecursiveMove(GameController gc0, Players p = Players.Player1)
		{
			var startPlayerRecipe = RecipeHelper.CopyRecipe((p == Players.Player1 ? gc0.FirstRecipe : gc0.SecondRecipe));
			var startSpecials = CountSpecials(gc0.CurrentBoard);
			float best = -100;

			// Iterates from the last move down, and ties need a strictly higher score, so the move
			// with the higher index wins a tie.
			for (int index0 = gc0.AllMoves.Count - 1; index0 >= 0; index0--)
			{
				MatchPoint m0 = gc0.AllMoves[index0];

				GameController gc00 = gc0.CreateCopy(true, false);
				gc00.GenerateFakeGem = true;

				gc00.SwapByMove(m0);

				var offset = CalculateTestMove(startPlayerRecipe, startSpecials, gc00, p);

				if (offset > best)
				{
					_betsMove = m0;
					best = offset;
				}
			}

			if (best > 5)
			{
				yield break;
			}

			if (CheckBalancer())
			{
				yield return new WaitForEndOfFrame();
			}

			// Resets the threshold, so stage two replaces _betsMove only when a pair scores above
			// -100. Otherwise the stage-one pick remains.
			best = -100;
			for (int index1 = gc0.AllMoves.Count - 1; index1 >= 0; index1--)
			{
				if (CheckBalancer())
				{
					yield return new WaitForEndOfFrame();
				}

				MatchPoint move1 = gc0.AllMoves[index1];
				GameController gcn1 = gc0.CreateCopy(true, false);
				gcn1.GenerateFakeGem = true;

				gcn1.SwapByMove(move1);

				// Each second move runs on its own copy of the position after move1, so the pairs
				// don't affect each other.
				for (int index2 = gcn1.AllMoves.Count - 1; index2 >= 0; index2--)
				{
					MatchPoint move2 = gcn1.AllMoves[index2];
					GameController gcn11 = gcn1.CreateCopy(true, false);
					gcn11.GenerateFakeGem = true;

					gcn11.SwapByMove(move2);

					var offset = CalculateTestMove(startPlayerRecipe, startSpecials, gcn11, p);
					if (offset > best)
					{
						_betsMove = move1;
						best = offset;
					}
				}
			}

			// Best still being -100 means no pair scored above it, including the case where no
			// second moves existed.
			if (Math.Abs(best + 100) < 0.1f)
			{
				//-100 mean 2nd depth fails
				Debug.LogWarning("STAGE 3 moves " + gc0.AllMoves.Count);
				for (int index0 = gc0.AllMoves.Count - 1; index0 >= 0; index0--)
				{
					MatchPoint m0 = gc0.AllMoves[index0];

					GameController gc00 = gc0.CreateCopy(true, false);
					gc00.GenerateFakeGem = false;

					gc00.SwapByMove(m0);

					float res = 0;
					// Scores the same resulting board 100 times and sums the scores, so res is on
					// a scale 100 times larger than a single evaluation.
					for (int i = 0; i < 100; ++i)
					{
						res += CalculateTestMove(startPlayerRecipe, startSpecials, gc00, p);
					}

					if (res > best)
					{
						_betsMove = m0;
						best = res;
					}
				}
			}
		}

		/// <summary>
		/// Scores a finished simulated position against the starting recipe and specials. It adds
		/// recipe progress (with the root modifier), the value of newly created specials, and a
		/// negative bomb term, plus 1000 when the recipe is complete so that any finishing move
		/// outranks all others.
		/// </summary>
		private float CalculateTestMove(List<RecipeItem> startRecipePlayer,
		                                Dictionary<GemTypes, int> starSpecials,
		                                GameController gcEnd, Players p = Players.Player1)
		{
			float offset = 0;
			var endRecipePlayer = RecipeHelper.CopyRecipe((p == Players.Player1 ? gcEnd.FirstRecipe : gcEnd.SecondRecipe));

			var resByRecipe = ResByRecipe(startRecipePlayer, endRecipePlayer, 1, true);
			offset += resByRecipe;
			var resSpecials = SpecialDelta(starSpecials, CountSpecials(gcEnd.CurrentBoard));
			offset += resSpecials;

			offset += BombSpecial(gcEnd.CurrentBoard);
			if (RecipeHelper.CountItemsInRecipe(endRecipePlayer) == 0)
			{
				offset += 1000;
			}
			return offset;
		}

		/// <summary>
		/// Returns a penalty, zero or below, for ticking bombs on the board. It grows with the
		/// number of timers, truncated to an int. For example, timers 1, 2 and 5 give a count of 3:
		/// 2.0*3 + 1.0*2 + 0.1*1 = 8.1, which is returned as -8.
		/// </summary>
		private int BombSpecial(Gem[,] board)
		{
			float result = 0;
			int turnAfterMoveCount = 0;
			foreach (Gem gem in board)
			{
				if (gem.Timer > 0)
				{
					turnAfterMoveCount++;
				}
			}
				
			foreach (Gem gem in board)
			{
				if (gem.Timer > 0 && _bombWeights.ContainsKey(gem.Timer))
				{
					int mult = 1;
					// Timers below the count of active timers get double weight, and timers below
					// half that count get triple weight.
					if (gem.Timer < turnAfterMoveCount)
						mult = 2;
					if (gem.Timer*2 < turnAfterMoveCount)
						mult = 3;
						
					result -= _bombWeights[gem.Timer]*(float) mult;
				}
			}

			return (int) result;
		}
		
		/// <summary>
		/// Scores only the gem types whose count went up. Each type adds its weight times the
		/// increase. Types that are missing from start, or whose count fell, add nothing. For
		/// example, a Cross3 going from 0 to 1 adds ScoreForCross*1 = 3.
		/// </summary>
		private float SpecialDelta(Dictionary<GemTypes, int> start, Dictionary<GemTypes, int> end)
		{
			float res = 0;
			foreach (var e in end)
			{
				if (start.ContainsKey(e.Key) && start[e.Key] < e.Value)
				{
					float score = 0;
					switch (e.Key)
					{
						case GemTypes.MultiColor:
						{
							score = ScoreForMult;
							break;
						}
						case GemTypes.Cross3:
						{
							score = ScoreForCross;
							break;
						}
						case GemTypes.Row:
						case GemTypes.Col:
						case GemTypes.Diag:
						{
							score = ScoreForSp;
							break;
						}
						case GemTypes.Ponchik:
						{
							score = -0.1f;
							break;
						}
						case GemTypes.PonchikDouble:
						{
							score = -0.15f;
							break;
						}
						case GemTypes.BlockChest:
						{
							score = -0.2f;
							break;
						}
						case GemTypes.Chocolate:
						{
							score = -0.2f;
							break;
						}
						case GemTypes.Chocolate2:
						{
							score = -0.25f;
							break;
						}
						case GemTypes.Chocolate3:
						{
							score = -0.25f;
							break;
						}
						case GemTypes.Chocolate4:
						{
							score = -0.25f;
							break;
						}
						case GemTypes.Chocolate5:
						{
							score = -0.25f;
							break;
						}
						case GemTypes.Chocolate6:
						{
							score = -0.25f;
							break;
						}
						case GemTypes.Chocolate7:
						{
							score = -0.25f;
							break;
						}
						case GemTypes.Thief:
						{
							score = -0.3f;
							break;
						}
						case GemTypes.Fake:
						{
							score = ScoreForFake;
							break;
						}
					}

					res += score*(e.Value - start[e.Key]);
				}
			}

			return res;
		}

		/// <summary>
		/// Pre-seeds the six tracked types at 0, so every key is present even when the board has
		/// none of that type. SpecialDelta relies on this when it checks start.ContainsKey.
		/// </summary>
		private Dictionary<GemTypes, int> CountSpecials(Gem[,] board)
		{
			var res = new Dictionary<GemTypes, int>
			{
				{GemTypes.MultiColor, 0},
				{GemTypes.Cross3, 0},
				{GemTypes.Col, 0},
				{GemTypes.Fake, 0},
				{GemTypes.Row, 0},
				{GemTypes.Diag, 0},
			};
			
			foreach (var g in board)
			{
				{
					switch (g.GType)
					{
						case GemTypes.Row:
						case GemTypes.Col:
						case GemTypes.Diag:
						case GemTypes.MultiColor:
						case GemTypes.Cross3:
						case GemTypes.Fake:
						{
							res[g.GType]++;
							break;
						}
					}
				}
			}
			
			return res;
		}

		/// <summary>
		/// Sums a bonus for specials on the board: 3 per MultiColor, 2 per Cross3 and 1 per Row,
		/// Col or Diag. Other gems count 0.
		/// </summary>
		private int CheckBoardForGood(Gem[,] board)
		{
			int res = 0;

			foreach (var g in board)
			{
				switch (g.GType)
				{
					case GemTypes.MultiColor:
					{
						res += 3;
						break;
					}
					case GemTypes.Cross3:
					{
						res += 2;
						break;
					}
					case GemTypes.Row:
					case GemTypes.Col:
					case GemTypes.Diag:
					{
						res += 1;
						break;
					}
				}
			}

			return res;
		}

		public void CheckDiffByRecipe(int countTryes = 100, int countGames = 10)
		{
			StartBalancer();
			StartCoroutine(CheckDiffByRecipeAsync(countTryes, countGames));
		}

		/// <summary>
		/// Plays countGames games with FindBestSingle picking every move, on a turn limit raised by
		/// 10 that is lowered again at the end. The label shows the running win rate as a truncated
		/// percent.
		/// </summary>
		public IEnumerator CheckDiffByRecipeAsync(int countTryes = 100, int countGames = 10)
		{
			var ls = GameLoader.Instance.CurGC.CurLevelSettings;
			ls.TurnToLoose = ls.TurnToLoose + 10;
			for (int i = 0; i < countGames; ++i)
			{
				float wr = 0;
				if (i > 0)
				{
					wr = (int) (_wins / (float) (_wins + _looses) * 100f);
				}

				Messenger.Broadcast(GameEvents.AdminMessageClear.ToString());
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 1,
				                    " Game " + i + "/" + countGames + " wr " + wr + "%");

				yield return StartCoroutine(GameByRecipe(countTryes, Players.Player1));
			}
			ls.TurnToLoose = ls.TurnToLoose - 10;
		}

		/// <summary>
		/// Plays one game on a copy of the live controller. It writes the 0-based index of the
		/// finishing move on a win, and "-1" on a loss or once t reaches the limit, so at most
		/// limit + 1 moves are made.
		/// </summary>
		public IEnumerator GameByRecipe(int countTryes = 100,
		                                        Players p = Players.Player1)
		{
			StartBalancer();

			var gcn = GameLoader.Instance.CurGC.CreateCopy(true, false);
			gcn.GenerateVisual = false;

			int t = 0;
			while (true)
			{
				Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 2,
				                    string.Format(" Turn {0}/{2} r{1}", t,
				                                  RecipeHelper.CountItemsInRecipe(gcn.FirstRecipe),
				                                  gcn.CurLevelSettings.TurnToLoose));
				if (CheckBalancer())
				{
					yield return null;
				}

				yield return StartCoroutine(FindBestSingle(gcn, countTryes, false, p));
				// FindBestSingle leaves its choice in _betsMove.
				if (_betsMove == null)
				{
					Debug.LogWarning("_betsMove is null");
					gcn.PrintCurLevel();
					throw new Exception("_bestMp is null");
				}
				gcn.SwapByMove(_betsMove);

				if (RecipeHelper.RecipeIsDone(gcn.FirstRecipe))
				{
					WriteResult(GameLoader.Instance.Level + "_" +
					            DateTime.Now.ToString("yyyy_MM_dd") + ".txt", t.ToString());
					_wins++;
					yield break;
				}

				// Checked after the recipe test, so a move that both finishes the recipe and
				// reaches the limit counts as a win.
				if (gcn.CurGameState == GameState.Loose || t >= gcn.CurLevelSettings.TurnToLoose)
				{
					WriteResult(GameLoader.Instance.Level + "_" +
					            DateTime.Now.ToString("yyyy_MM_dd") + ".txt", "-1");
					_looses++;
					yield break;
				}

				t++;
			}
		}

		/// <summary>
		/// Appends one line to a file in the "simulated" folder under the persistent data path,
		/// creating the folder first when it is missing. The writer is closed right after each
		/// line.
		/// </summary>
		private void WriteResult(string fileName, string r)
		{
			string pathDir = Application.persistentDataPath + "/simulated/";
			if (!Directory.Exists(pathDir))
			{
				Directory.CreateDirectory(pathDir);
			}

			string path = pathDir + fileName;

			StreamWriter writer;
			if (!File.Exists(path))
			{
				writer = File.CreateText(path);
			}
			else
			{
				writer = File.AppendText(path);
			}

			writer.WriteLine(r);
			writer.Close();
			Debug.Log("Save at path " + path);
			Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 5, " Save at path " + path);
		}

		private void SaveLastBestMove(MatchPoint mp)
		{
			_bestMp = mp;
		}

		/// <summary>
		/// For each move, applies it countTryes times to fresh copies and sums how many recipe
		/// items each try removed. For example, with a start of 20 items and 18, 17 and 18 left,
		/// the sum is 7. The highest sum wins, ties go to the higher index, and a move is chosen
		/// only when some sum exceeds -100.
		/// </summary>
		private IEnumerator FindBestSingle(GameController gc, int countTryes = 100, bool fakeGems = false,
		                                          Players p = Players.Player1)
		{
			int startItems = RecipeHelper.CountItemsInRecipe((p == Players.Player1 ? gc.FirstRecipe : gc.SecondRecipe));

			float best = -100;

			for (int index = gc.AllMoves.Count - 1; index >= 0; index--)
			{
				int res = 0;
				var move = gc.AllMoves[index];
				for (int i = 0; i < countTryes; i++)
				{
					GameController gcn = gc.CreateCopy(true, false);
					gcn.GenerateVisual = false;
					gcn.GenerateFakeGem = fakeGems;
					gcn.CurPlayer = p;
					gcn.SwapByMove(move);
					if (CheckBalancer())
					{
						Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 3, string.Format(" mchek {0}/{1}", index, gc.AllMoves.Count));
						Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 4, string.Format(" iter {0}/{1}", i, countTryes));
						yield return new WaitForEndOfFrame();
					}

					int itemsCount = RecipeHelper.CountItemsInRecipe((p == Players.Player1 ? gcn.FirstRecipe : gcn.SecondRecipe));
					res += startItems - itemsCount;
				}

				if (res > best)
				{
					best = res;
					_betsMove = move;
				}
			}

			Debug.Log("best " + best + " " + _betsMove);
		}

		public void FindBestMoveChallange(Action<MatchPoint> callback, Players p = Players.Player1, bool countTryes = false)
		{
			Messenger.Broadcast(GameEvents.AdminMessageClear.ToString());
			StartCoroutine(FindBestChallangeAsync(GameLoader.Instance.CurGC, callback, p, countTryes));
		}

		/// <summary>
		/// Scores every move once with AiConfig weights and calls back with the best move, or with
		/// null when there are no moves. It waits 1.5 s first and pads the search so the callback
		/// comes at least one second after scoring starts.
		/// </summary>
		private IEnumerator FindBestChallangeAsync(GameController gc, Action<MatchPoint>  callback, Players p = Players.Player1,
		                                    bool countTryes = false)
		{
			yield return new WaitForSeconds(1.5f);
			double timepoint = TormenexStatic.GetCurTime();

			List<RecipeItem> startPlayerRecipe = RecipeHelper.CopyRecipe((p == Players.Player1 ? gc.FirstRecipe : gc.SecondRecipe));
			List<RecipeItem> startOpponentRecipe = RecipeHelper.CopyRecipe(p == Players.Player2 ? gc.FirstRecipe : gc.SecondRecipe);

			int itemsPlayerRecipe = RecipeHelper.CountItemsInRecipe((p == Players.Player1 ? gc.FirstRecipe : gc.SecondRecipe));
			int itemsOpponentRecipe = RecipeHelper.CountItemsInRecipe(p == Players.Player2 ? gc.FirstRecipe : gc.SecondRecipe);
			// Counts how many calls in a row began with the same player recipe count. Any change
			// in the count, or a call without countTryes, resets the counter.
			if (countTryes && itemsPlayerRecipe == _lastr)
			{
				_tryes++;
			}
			else
			{
				_lastr = itemsPlayerRecipe;
				_tryes = 0;
			}
			
			// Prediction requires the opponent-to-player item ratio to be below
			// Config.PredictionKoef. With 0 player items the float division gives infinity or NaN,
			// so the comparison is false and prediction stays off.
			bool usePrediction = Config.UsePrediction 
			                     &&(float)itemsOpponentRecipe/ (float)itemsPlayerRecipe < Config.PredictionKoef && _tryes > 2;

			float best = -100;
			int maxSxore = 0;
			MatchPoint resultMove = null;
			for (int index = gc.AllMoves.Count - 1; index >= 0; index--)
			{
				MatchPoint move = gc.AllMoves[index];

				// With prediction on, fake gem generation is switched off on the copy, and the
				// copy's first CreateCopy argument is false.
				GameController gcn = gc.CreateCopy(!usePrediction, true);
				gcn.GenerateVisual = false;
				gcn.GenerateFakeGem = !usePrediction;
				gcn.CurPlayer = p;
				gcn.SwapByMove(move, true);
				yield return new WaitForEndOfFrame();

				var res = CalculateResulted(Config, startPlayerRecipe, startOpponentRecipe, gcn, p);
				// Because && binds tighter than ||, a move also wins when it scores at most 0.1
				// below the best so far and its resulting CurrentScore is higher.
				if (res > best || res - best > -0.1f && maxSxore < (int)gcn.CurrentScore)
				{
					resultMove = move;
					best = res;
					maxSxore = (int)gcn.CurrentScore;
				}
			}

			float waitTime = 1f - (float) (TormenexStatic.GetCurTime() - timepoint);
			if (waitTime > 0)
			{
				yield return new WaitForSeconds(waitTime);
			}

			if (callback != null)
			{
				callback(resultMove);
			}
		}
		
		/// <summary>
		/// Adds the recipe progress of the opponent and of the player, each with its own config
		/// weight and the config root setting. When CurPlayerTurn on the resulting copy is above 1,
		/// CheckBoardForGood points are added, and otherwise CheckBoardForBad subtracts for the
		/// specials left on the board.
		/// </summary>
		private float CalculateResulted(AiConfig conf, List<RecipeItem> startRecipePlayer,
		                                List<RecipeItem> startOpponentRecipe,
		                                GameController gcEnd, Players p = Players.Player1)
		{
			float offset = 0;
			List<RecipeItem> rDiffPlayer = RecipeHelper.CopyRecipe((p == Players.Player1 ? gcEnd.FirstRecipe : gcEnd.SecondRecipe));
			List<RecipeItem> rDiffOpponent = RecipeHelper.CopyRecipe(p == Players.Player2 ? gcEnd.FirstRecipe : gcEnd.SecondRecipe);

			offset += ResByRecipe(startOpponentRecipe, rDiffOpponent, conf.ScoreForOpponentRecipeItem, conf.SqtrtMultiplayer);
			offset += ResByRecipe(startRecipePlayer, rDiffPlayer, conf.ScoreForSelfRecipeItem, conf.SqtrtMultiplayer);

			if (gcEnd.CurPlayerTurn>1)
			{
				offset += CheckBoardForGood(gcEnd.CurrentBoard);
			}
			else
			{
				offset += CheckBoardForBad(gcEnd.CurrentBoard);
			}

			return offset;
		}

		/// <summary>
		/// Sums a penalty for specials on the board: 10 per MultiColor, 3 per Cross3 and 1 per Row,
		/// Col or Diag.
		/// </summary>
		private float CheckBoardForBad(Gem[,] board)
		{
			float res = 0;

			foreach (var g in board)
			{
				switch (g.GType)
				{
					case GemTypes.MultiColor:
					{
						res -= 10;
						break;
					}
					case GemTypes.Cross3:
					{
						res -= 3;
						break;
					}
					case GemTypes.Row:
					case GemTypes.Col:
					case GemTypes.Diag:
					{
						res -= 1;
						break;
					}
				}
			}

			return res;
		}

		private float ScoreModif(GemTypes gType)
		{
			if (gType == GemTypes.Food)
				return 2;

			return 1;
		}

		/// <summary>
		/// Compares recipes item by item by index, so enr must have at least as many entries as
		/// str. Food items count double.
		/// </summary>
		private float ResByRecipe(List<RecipeItem> str, List<RecipeItem> enr, float scoreMult, bool sqrtModif)
		{
			float res = 0;

			for (int i = 0; i < str.Count; ++i)
			{
				var calc = (str[i].CountItem - enr[i].CountItem) * scoreMult * ScoreModif(str[i].ParamItem.GType);
				if (sqrtModif)
				{
					// Multiplying by the fourth root raises the value to the power 1.25, which
					// favours large gains. For example, 16 items removed with a multiplier of 1
					// give 16*2 = 32.
					calc *= Mathf.Sqrt(Mathf.Sqrt(calc));
				}

				res += calc;
			}

			return res;
		}
	}
}
