/*
 * Runs one match-3 level as a state machine over a gem grid, a tile grid and one or two recipes.
 * Init copies everything out of the session's level settings, recolours it through SwapColors and
 * reshuffles until the start position is playable. A swap from TryToSwipe, AiSwap or SwapByMove
 * sets CurGameState to InSwipeAnimation and swaps gems through BoardMathController. Each finished
 * animation step calls AnimationDone, which moves on according to CurGameState through destroy and
 * fall cycles, and entering CanMove re-checks win and loss. With GenerateVisual off,
 * RunAnimationStep calls AnimationDone directly, so a whole turn runs synchronously, as in the
 * copies CreateCopy builds.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Match3.UI;
using DG.Tweening;
using SelriRex;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Holds all per-level state. The board and tile arrays, recipes and flags below are changed in
    /// place by the static board helpers and by the BoardMathController built in the constructor,
    /// which receives this instance.
    /// </summary>
    public class GameController
    {
        #region Extended logics
        /// <summary>
        /// Switches for the helper features: InHalloween gates HalloweenHelp, InHelpRecipe gates
        /// RecipeHelp and InMultiHelp gates MultiGemHelp. CreateCopy carries all three over.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool InHalloween;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool InHelpRecipe;
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool InMultiHelp;

        /// <summary>
        /// Init and CreateCopy fill these by scanning CurTiles. SpawnDeliveryTiles and WolfTiles
        /// are read by Count, so they must be filled before RepaintLevel, StartGame or a turn pass
        /// runs.
        /// </summary>
        public List<Tile> SpawnDeliveryTiles;
        public List<Tile> ChangeColorTiles;
        public List<Tile> WolfTiles;
        public LevelSettings CurLevelSettings;
        /// <summary>
        /// Reset to zero on every real change of CurGameState.
        /// </summary>
        public float TimeWithPlayerIdle;//подсветка доступного хода
        /// <summary>
        /// The key packs a board cell as x * 10000 + y; Init decodes it with / and %, so 30005
        /// means cell [3,5]. The dictionary stays null when the level has no chests, and CreateCopy
        /// hands the same dictionary object to the copy.
        /// </summary>
        public Dictionary<int, Gem> GemsInChests; //ключ - координата сундука, Gem - то что внутри сундука
        #endregion

        public List<Gem> _thiefGems = new List<Gem>(); //воры
        public int _thiefSpawns;

        #region Базовые параметры уровня (Игрок, Ход, очки)

        private Players _curPlayer;
        /// <summary>
        /// Turns left in the current player's streak when TurnsInRow is above 1. PlayerMayTurn
        /// counts it down and refills it; Init sets it only in that case.
        /// </summary>
        public int CurPlayerTurn;
        /// <summary>
        /// The setter broadcasts ChangePlayer only when visuals are on and the player really
        /// changes, so assigning the current player again is silent.
        /// </summary>
        public Players CurPlayer
        {
            get { return _curPlayer; }
            set
            {
                if (GenerateVisual && _curPlayer != value) //для оформления хода
                {
                    Messenger.Broadcast(GameEvents.ChangePlayer.ToString(), value);
                }
                _curPlayer = value;
            }
        }
        /// <summary>
        /// Only GetScoreForDestroy adds to this here; CreateCopy and LoadDataFromTurn overwrite it.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurrentScore;
        /// <summary>
        /// Match-shape multiplier within one turn. NewTurn, AiSwap and DisableCombo reset it to
        /// zero, and GetScoreForDestroy raises it before using it.
        /// </summary>
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _currentCombo = 0;
        private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _curTurn = 0;
        /// <summary>
        /// Compared against TimeToLoose in CheckGameWinLoose; nothing in this class advances it.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat GameTimer;
        /// <summary>
        /// The setter stores the value before broadcasting ChangeTurn, so listeners read the new
        /// count. Assigning through the property, as NewTurn and LoadDataFromTurn do, always
        /// broadcasts when visuals are on.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CurrentTurn
        {
            get { return _curTurn; }
            set
            {
                _curTurn = value;
                if (GenerateVisual)
                    Messenger.Broadcast(GameEvents.ChangeTurn.ToString(), CurrentTurn);
            }
        }

        #endregion

        private GameState _curGameState;
        /// <summary>
        /// Every state change goes through this setter, so its side effects run on each transition.
        /// </summary>
        public GameState CurGameState
        {
            get { return _curGameState; }
            set
            {
                // An assignment of the same state returns here, so no broadcast, win/loss check or
                // idle-timer reset happens.
                if (_curGameState == value) return;
                // Leaving InSkillAnimation sets _useSkill, and the next PlayerMayTurn then keeps
                // the current player.
                if (_curGameState == GameState.InSkillAnimation)
                {
                    _useSkill = true; //если шайба от скила то после неё не меняем игрока
                    Debug.Log("use skill");
                }
                _curGameState = value;
                if (GenerateVisual)
                    Messenger.Broadcast(GameEvents.ChangeGameState.ToString(), _curGameState);
                // CheckGameWinLoose can assign CurGameState again, for example to Loose or
                // InWinAnimationPre0, from inside this setter. The idle reset below runs after
                // that nested change.
                if(_curGameState == GameState.CanMove) CheckGameWinLoose(); //Обработка игровой логики
                TimeWithPlayerIdle = 0;//Сброс таймера idle игрока
            }
        }

        public TipSystem TipController;

        /// <summary>
        /// Indexed [x, y]: GetLength(0) bounds x and GetLength(1) bounds y. Init,
        /// RecreateBoardFromSettings and LoadDataFromTurn replace the array.
        /// </summary>
        public Gem[,] CurrentBoard { get; private set; }
        public Tile[,] CurTiles { get; private set; }
        /// <summary>
        /// FirstRecipe belongs to Player1 and SecondRecipe to Player2; RegisterGemForRecipe picks
        /// one by CurPlayer. The second recipe is recoloured only in ByAIRecipeAI levels.
        /// </summary>
        public List<RecipeItem> FirstRecipe, SecondRecipe;//Рецепты

        /// <summary>
        /// Supplies the level settings, the colour map and the per-turn seed that is loaded before
        /// every accepted swap.
        /// </summary>
        public SessionStackTrace Session;//Сессия

        private BoardMathController _boardMath;

        public bool GenerateVisual = false;
        public bool GenerateFakeGem = false;
        /// <summary>
        /// When true, TryToSwipe stores a TurnData snapshot for each accepted swipe in
        /// Session.SessionsTurns, keyed by the turn number before the move.
        /// </summary>
        private readonly bool _saveSession;
        public bool InEditMode;//В режиме редактирования

        public int _lastSpawnT = 0; //Предыдущий спавн фигурки(не спавнить одно и тоже подряд)

        /// <summary>
        /// Maps each colour the level was built with to the colour used in play. Init applies it to
        /// the board, tiles, recipes and first butterflies and gems, and shuffles and colour
        /// changes receive it so new gems follow the same mapping.
        /// </summary>
        public Dictionary<GemColor, GemColor> SwapColors; //бользователи не должны знать о том какие цвета будут выпадать после перемешивания
        public bool InWinPhase { get { return _inWinPhase; } }
        /// <summary>
        /// Set by WinPhasePre and never cleared in this class. While set, it blocks player
        /// switching, wolf respawns and the helper bonuses.
        /// </summary>
        private bool _inWinPhase = false; 
        public bool InRecipeDone { get { return _recipeDone; } }
        /// <summary>
        /// Set on the first CheckGameWinLoose that finds FirstRecipe complete; it has the same
        /// blocking effect as _inWinPhase.
        /// </summary>
        private bool _recipeDone = false;//Для того что выполнить нужные действия и сыграть другую анимацию
        /// <summary>
        /// Set by BlockAllExtendedLogics and cleared by RestoreAllExtendedLogics.
        /// </summary>
        public bool IsAutoMoveRunned = false;//отработала ли мод авто-перемещение
        public bool IsTimeBombRunned = false;//отработала ли бомба
        /// <summary>
        /// TryToSwipe accepts a swipe only if an equal MatchPoint is in this list, so PermittedMove
        /// and every recomputation here decide which swipes count as real moves.
        /// </summary>
        public List<MatchPoint> AllMoves = new List<MatchPoint>();
        
        /// <summary>
        /// Set when leaving InSkillAnimation and always cleared at the end of PlayerMayTurn, so it
        /// affects exactly one hand-over.
        /// </summary>
        private bool _useSkill;//Если тру то после того как срабатывает шайба не переключать игрока

        /// <summary>
        /// Set by CreateBustersInLevel when at least one buster from a slot was placed.
        /// </summary>
        public bool UserBusterOnLevel = false;//Использовались ли баферы на уровне
        public bool UserSkillOnLevel = false;

        public LoosesTypes Ltype { get { return _ltype; } set { _ltype = value; } }
        /// <summary>
        /// Loss reason, written by CheckGameWinLoose just before it switches to Loose.
        /// </summary>
        private LoosesTypes _ltype = LoosesTypes.None;

        public Queue<Gem> ToSpwanQueue = new Queue<Gem>();
        /// <summary>
        /// Static, so every controller, including copies, shares one list. TryToSwipe and FakeSwap
        /// clear it while _curTurn is still zero.
        /// </summary>
        public static System.Collections.Generic.List<Gem> CreatedGems = new List<Gem>();

        int _exitDebug;

        public bool InTutor;
        /// <summary>
        /// Progress toward the Halloween helper. AddHalloweenStage raises it and HalloweenHelp
        /// resets it; it reaches the repeat value only after AddHalloweenStage has cached windowMG.
        /// </summary>
        public int move = 0;
        public int _everyMove = 3;
        /// <summary>
        /// Starting at -3 lets every cooldown pass early. The pumpkin check -3 + 1 &gt; 0 is false
        /// at turn 0; MultiGemHelp's -3 + 4 = 1 blocks turn 0 but allows turn 1; RecipeHelp's -3 +
        /// 2 &lt; 0 builds its cache at turn 0.
        /// </summary>
        private int _lasTurnPumpEvent = -3;
        private int _lastMultiGemHelp = -3;
        private int _lastHelpRecipe = -3;
        private List<GemColor> _recipeHelpCache;

        /// <summary>
        /// Score snapshot taken when the win bonuses begin. LevelCompliteBonuses fills it if it is
        /// still zero at the last turn.
        /// </summary>
        public int ScorePreWin;
        /// <summary>
        /// The move stored with a loaded TurnData; LoadDataFromTurn highlights it on the board.
        /// </summary>
        private MatchPoint _lastTurn;

        /// <summary>
        /// Base points per destroy type. GetScoreForDestroy either adds them flat or multiplies
        /// them by the combo. A type missing from this table would make the dictionary indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<DestroyScoreType, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> BaseScoreCountPerType = new Dictionary<DestroyScoreType, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>()
            {
                {DestroyScoreType.LineDestoy,10},
                {DestroyScoreType.ThreeInLine, 30},
                {DestroyScoreType.FourInLine,45},
                {DestroyScoreType.L,75},
                {DestroyScoreType.T,65},
                {DestroyScoreType.FiveInLine, 100},
                {DestroyScoreType.MultiColar, 100},
                {DestroyScoreType.MultiColarBase, 10},
                {DestroyScoreType.Pon4ik, 25},
                {DestroyScoreType.PonchikDouble, 40},
                {DestroyScoreType.Chocolate, 40},
                {DestroyScoreType.ChocolateDouble, 60},
                {DestroyScoreType.DiamondBomb, 15},
                {DestroyScoreType.Diamond, 80},
                {DestroyScoreType.BonusEnd, 300},
                {DestroyScoreType.BlockChest, 40}
            };


        public static List<GemTypes> HalloweenTriggers = new List<GemTypes> { GemTypes.Row, GemTypes.Col, GemTypes.Diag, GemTypes.Diamond, GemTypes.MultiColor, GemTypes.Cross3, GemTypes.Cross3Diag };
        
        /// <summary>
        /// BoardMathController is handed this instance. The board, tiles and recipes stay null
        /// until Init, CreateCopy or LoadDataFromTurn fills them.
        /// </summary>
        public GameController(bool generateVisual, bool saveSession = false)
        {
            GenerateVisual = generateVisual;
            _boardMath = new BoardMathController(this);
            _saveSession = saveSession;
        }

        /// <summary>
        /// Builds a non-visual controller. The boards, tiles, recipes and colour map are copied
        /// through helpers, while CurLevelSettings and GemsInChests are shared references. fastCopy
        /// reuses the move list instead of searching again, and sessionRecreate builds a fresh
        /// session from the settings instead of copying the current one. Fields not assigned here,
        /// such as CurPlayer, _recipeDone and _inWinPhase, start at their defaults in the copy.
        /// </summary>
        public GameController CreateCopy(bool sessionRecreate = true, bool fastCopy = false)
        {
            var test = new GameController(false, false);

            test.CurrentBoard = BoardConvertCopyCreate.CopyBoard(CurrentBoard);
            test.CurTiles = BoardConvertCopyCreate.CopyTiles(CurTiles);
            test.FirstRecipe = RecipeHelper.CopyRecipe(FirstRecipe);
            test.SecondRecipe = RecipeHelper.CopyRecipe(SecondRecipe);
            test.SpawnDeliveryTiles = BoardMathController.GetAllDeliverySpawnTile(CurTiles);
            test.WolfTiles = BoardMathController.GetAllWolfTiles(CurTiles);
            test.ChangeColorTiles = BoardMathController.GetAllColoredTiles(CurTiles);
            
            test.AllMoves = fastCopy ? BoardConvertCopyCreate.CopyMovesAsList(AllMoves) : BoardMathController.FindAllMoves(test.CurrentBoard,test.CurTiles);
            test.CurLevelSettings = CurLevelSettings;

            test.CurrentScore = CurrentScore;
            test.CurrentTurn = CurrentTurn;
            // Assigned after the board and recipes on purpose: if the state is CanMove, the setter
            // runs CheckGameWinLoose on the copy at once, against the copied data.
            test.CurGameState = CurGameState;
            test.CurPlayerTurn = CurPlayerTurn;

            test.SwapColors = BoardConvertCopyCreate.CopyGemColors(SwapColors);

            test.Session = sessionRecreate ? SessionHelper.CreateSessionFromLevelSettings(test.CurLevelSettings) : Session.CopySession();

            test.InHalloween = InHalloween;
            test.InHelpRecipe = InHelpRecipe;
            test.InMultiHelp = InMultiHelp;
            test.GemsInChests = GemsInChests;

            return test;
        }

        /// <summary>
        /// Rebuilds only the gem grid from the settings and resolves random gems. Tiles, recipes
        /// and SwapColors are left alone, and neither recolouring nor a move search happens.
        /// </summary>
        public void RecreateBoardFromSettings()
        {
            CurrentBoard = BoardConvertCopyCreate.CopyBoard(CurLevelSettings.BoardGems);
            BoardGemGenerator.RandomGemsToNormal(CurrentBoard, CurLevelSettings.ColorPercents);
            BoardMathController.CleanImmutable(CurrentBoard);
        }

        /// <summary>
        /// Loads a session into this controller. The order matters: data is copied first, then
        /// random gems are resolved, then chests are placed, then everything is recoloured, and
        /// only then is the start position checked and busters placed. In edit mode the board is
        /// neither randomised nor recoloured, and moves are just listed.
        /// </summary>
        public void Init(SessionStackTrace s, bool checkCorrectState = true, bool swapColor = false, bool editMode = false)
        {
            InEditMode = editMode;

            Session = s;
            CurLevelSettings = Session.LvlSettings;
            // Without level settings nothing can be copied, so Init stops before touching any
            // state.
            if (CurLevelSettings == null)
                throw new Exception("Level settings not exist");

            CurrentBoard = BoardConvertCopyCreate.CopyBoard(CurLevelSettings.BoardGems); 
            CurTiles = BoardConvertCopyCreate.CopyTiles(CurLevelSettings.Tiles);
            FirstRecipe = RecipeHelper.CopyRecipe(CurLevelSettings.Recipe);
            SecondRecipe = RecipeHelper.CopyRecipe(CurLevelSettings.RecipeSecond);
            SpawnDeliveryTiles = BoardMathController.GetAllDeliverySpawnTile(CurTiles);
            ChangeColorTiles = BoardMathController.GetAllColoredTiles(CurTiles);
            WolfTiles = BoardMathController.GetAllWolfTiles(CurTiles);

            SwapColors = Session.RandomizeColors(editMode, CurLevelSettings.ColorPercents);

            if (!editMode)
            {
                BoardGemGenerator.RandomGemsToNormal(CurrentBoard, CurLevelSettings.ColorPercents);

                //generate chests
                if (CurLevelSettings.CoordsOfChests != null)
                {
                    foreach (int coord in CurLevelSettings.CoordsOfChests)
                    {

                        // Decodes the packed key, so 30005 reads cell [3,5]. The chest content
                        // copies the gem already resolved by RandomGemsToNormal.
                        Gem gem = CurrentBoard[coord/10000,coord % 10000];
                        Gem contetntGem = new Gem(gem.X, gem.Y);
                        contetntGem.CopyProperties(gem);
                        if (GemsInChests == null)
                            GemsInChests = new Dictionary<int, Gem>();
                        GemsInChests[coord] = contetntGem;
                        // The board cell itself becomes a colourless chest block with its timer
                        // cleared, and the real gem is kept in GemsInChests.
                        gem.GType = GemTypes.BlockChest;
                        gem.GColor = GemColor.NoColor;
                        gem.Timer = 0;
                    }
                }
              
                BoardMathController.RandomizeColors(CurrentBoard, SwapColors);
                BoardMathController.RandomizeTiles(CurTiles, SwapColors);
                RecipeHelper.RandomizeColors(FirstRecipe, SwapColors);
                if (CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)
                    RecipeHelper.RandomizeColors(SecondRecipe, SwapColors);

                BoardMathController.RandomizeColors(CurLevelSettings.ListFirstButterflys, SwapColors);
                BoardMathController.RandomizeColors(CurLevelSettings.ListFirstGems, SwapColors);
            }

            // The start check and its reshuffles run only in play mode with checkCorrectState;
            // otherwise the current board is just searched for moves.
            if (!editMode && checkCorrectState) CheckLevelForCorrectStartPosition();
            else AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);
            // Busters are placed after the start check, and CreateBustersInLevel searches moves
            // again when it placed any.
            CreateBustersInLevel();

            BoardMathController.CleanImmutable(CurrentBoard);

            BoardAutoMover.AutoMoverConnect2(CurTiles);
           RepaintLevel();

           // CurPlayerTurn is left unchanged for one-turn-per-player levels, where PlayerMayTurn
           // never reads it.
           if (CurLevelSettings.TurnsInRow > 1)
           {
               CurPlayerTurn = CurLevelSettings.TurnsInRow;
           }
        }

        /// <summary>
        /// Reads three buster slots from stored integers through Eprefs, skips slots marked Lock
        /// and places a buster for each slot with a positive stock. A failed placement ends the
        /// method, so later slots are not tried. Each placement is logged with the level number and
        /// buster type.
        /// </summary>
        private void CreateBustersInLevel()
        {
            bool flag = false;
            for (int i = 0; i < 3; i++)
            {
                Busters bType = (Busters)(int)Eprefs.GetInt("BusterSlot_" + i);
                if (bType == Busters.Lock)
                    continue;

                var count = Eprefs.GetInt("Buster_" + bType);
                if (count > 0)
                {
                    Gem gresult;
                    if (!BoardMathController.SetBusterToBoard(CurrentBoard, CurTiles, bType, out gresult))
                        return;

                    flag = true;
                    UserBusterOnLevel = true;
                    AnalyticController.Instance.LogEvent(AnalyticEvents.useBuster.ToString(), new Dictionary<string, string>() { { "lvl", GameLoader.Instance.Level.ToString() }, { "buster", bType.ToString() } });
                }
            }
            if(flag)
                AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);
        }

        /// <summary>
        /// Reshuffles while the board has a ready-made match and again while no move exists,
        /// recursing with depth + 1 and stopping with an error log at depth 3. After a nested call
        /// returns, the caller still runs its own move search, so AllMoves always ends up matching
        /// the final board.
        /// </summary>
        public void CheckLevelForCorrectStartPosition(int depth = 0)
        {
            if (depth == 3)
            {
                Debug.LogError("We Have Error");
                return;
            }

            var getAllShuffableGems = BoardDestroy.TurnFindToDestroyV2(CurrentBoard);
            BoardMathController.CleanInSearch(CurrentBoard);
            if (getAllShuffableGems != null && getAllShuffableGems.Count > 0)
            {
                BoardShuffle.ShuffleBoard_OnStart(CurrentBoard, CurTiles, CurLevelSettings.ColorPercents,SwapColors);
                CheckLevelForCorrectStartPosition(depth = depth + 1);
            }

            AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);
            if (AllMoves.Count == 0 )
            {
                BoardShuffle.ShuffleBoard_OnStart(CurrentBoard, CurTiles, CurLevelSettings.ColorPercents, SwapColors);
                CheckLevelForCorrectStartPosition(depth = depth + 1);
            }
        }

        /// <summary>
        /// Narrows the legal moves to one, for example for a scripted step. With null the list
        /// stays empty, so every swipe fails the Contains check in TryToSwipe and plays as an
        /// invalid swipe.
        /// </summary>
        public void PermittedMove(MatchPoint permittedMove)
        {
            AllMoves.Clear();
            if (permittedMove == null)
            {
                return;
            }
            AllMoves.Add(permittedMove);
        }

        public void FindAllMoves()
        {
            AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);
        }

        #region Точка ответа - что будет делать игровой процесс после завершения анимации требуемого действия

        /// <summary>
        /// After a valid swipe the destroy cycle starts. After an invalid swipe control returns to
        /// CanMove without passing the turn, so no turn is spent.
        /// </summary>
        public void SwipeGemAnimationDone()
        {
            if (_swipeIsCorrect)
            {
                RundDestroy(GameState.InDestroyAnimation);
                return;
            }

            PlayerMayTurn(false);
        }

        /// <summary>
        /// Setting CanMove first runs CheckGameWinLoose through the setter, so the Loose test below
        /// sees its result. A turn is handed over only in ByAIRecipeAI levels and only when
        /// passTurn is set. With TurnsInRow 2, CurPlayerTurn goes 2 to 1 and the player keeps the
        /// move; then 1 to 0, it is refilled to 2 and the player switches. When Player2 gets the
        /// move with visuals on, the AI is asked for a move and answers through AiSwap.
        /// </summary>
        public void PlayerMayTurn(bool passTurn = false)
        {
            CurGameState = GameState.CanMove;

            if (!_inWinPhase && !_recipeDone && !_useSkill && CurGameState != GameState.Loose)
            {
                if (passTurn)
                {
                    if (CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)
                    {
                        bool endMove = true;
                        if (CurLevelSettings.TurnsInRow > 1)
                        {
                            CurPlayerTurn--;
                            if (CurPlayerTurn > 0)
                                endMove = false;
                            else
                                CurPlayerTurn = CurLevelSettings.TurnsInRow;
                        }
                        if (endMove)
                        {
                            CurPlayer = CurPlayer == Players.Player1 ? Players.Player2 : Players.Player1;
                        }
                        if (CurPlayer == Players.Player2 && GenerateVisual)
                        {
                            AIControllerV2.Instance.FindBestMoveChallange(AiSwap, Players.Player2, true);
                        }
                    }
                }
            }

            _useSkill = false;
        }

        void AiCallback(MatchPoint mp)
        {
            SwapByMove(mp);
        }

        /// <summary>
        /// Sets the state before starting the cycle, so the AnimationDone calls that follow run the
        /// destroy branch.
        /// </summary>
        public void RundDestroy(GameState gs = GameState.InDestroyAnimation)
        {
            CurGameState = gs;
            _boardMath.CycleOfDestroyingGame(CurrentBoard, CurTiles);
        }

        /// <summary>
        /// Flat types, such as line, multicolour, donut, chocolate, chest and bonus destroys, score
        /// their base value. Match shapes raise the combo first and multiply by it. In one turn, a
        /// ThreeInLine scores 30 x 1 = 30 and a following FourInLine scores 45 x 2 = 90. Every
        /// result is added to CurrentScore.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GetScoreForDestroy(DestroyScoreType gemType)
        {
            int score = 0;
            if (gemType == DestroyScoreType.LineDestoy || gemType == DestroyScoreType.MultiColar || gemType == DestroyScoreType.MultiColarBase ||
                gemType == DestroyScoreType.Pon4ik || gemType == DestroyScoreType.PonchikDouble || gemType == DestroyScoreType.Chocolate ||
                gemType == DestroyScoreType.ChocolateDouble || gemType == DestroyScoreType.BonusEnd || gemType == DestroyScoreType.BlockChest ||
                gemType ==DestroyScoreType.DiamondBomb)
            {
                score = BaseScoreCountPerType[gemType];
            }
            else
            {
                _currentCombo++;
                if (GenerateVisual)
                    Messenger.Broadcast(GameEvents.ComboWombo.ToString(), (int)_currentCombo,CurPlayer);

                score = BaseScoreCountPerType[gemType] * _currentCombo;
            }

            CurrentScore += score;
            return score;
        }

        /// <summary>
        /// With visuals, the queued animations are started. Without them, AnimationDone is called
        /// straight away, so the state machine recurses synchronously until it reaches a state that
        /// stops.
        /// </summary>
        public void RunAnimationStep()
        {
            if (GenerateVisual) BoardVisualController.Instance.StartAnimations();
            else AnimationDone();//запустить всё синхронно
        }

        /// <summary>
        /// Dispatches on the state the finished animation belonged to. In the destroy branch one
        /// fall step is made and the state switches to InMoveAnimation. In the move branch, a true
        /// result from MoveSetpByStepV6 means new matches formed and the destroy cycle takes over;
        /// otherwise another step is scheduled.
        /// </summary>
        public void AnimationDone()
        {
            _exitDebug++;

            switch (CurGameState)
            {
                case GameState.InSwipeAnimation:
                    SwipeGemAnimationDone();
                    break;
                case GameState.InDestroyAnimation:
                    _boardMath.MoveSetpByStepV6(CurrentBoard, CurTiles);
                    CurGameState = GameState.InMoveAnimation;
                    RunAnimationStep();
                    break;
                case GameState.InMoveAnimation:
                    bool needDestroyAgain = _boardMath.MoveSetpByStepV6(CurrentBoard, CurTiles);
                    if (needDestroyAgain) _boardMath.CycleOfDestroyingGame(CurrentBoard, CurTiles);
                    else RunAnimationStep();
                    break;
                // After a shuffle the moves are searched again and the turn is passed.
                case GameState.InShuffleAnimation:
                    AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);

                    PlayerMayTurn(true);
                    break;
                case GameState.InWinAnimationPre:
                    WinPhaseEnd();
                    break;
                case GameState.InWinAnimationPre0:
                    LevelCompliteBonuses();
                    break;
                case GameState.Win:
                    break;
                default:
                    Debug.Log("Undifinded state " + CurGameState);
                    break;
            }
        }

        #endregion

        // Точка вызова проверок расширяющих функционал (при каждом завершении анимации, после их необходимо востановить)
        public void AdditionalLogicAfterTurn()
        {
            //Special tricks
            //Если запустился какой-то экстра то выходим
            if (BoardButterfly.CheckButterflyForMove(this)) return;
            // The extra features are tried in a fixed order, and the first one that acts plays its
            // animation and returns. The next pass then gets past it through that feature's own
            // done flag, such as _isRespawnWolfs, until RestoreAllExtendedLogics re-arms them.
            if (BoardButterfly.CheckForButterflySpawn(this))
            {
                RunAnimationStep();
                return;
            }
            if (BoardChangeColor.RunChangeColor(this))
            {
                RunAnimationStep();
                return;
            }
            if (RespawnWolfs())
            {
                RunAnimationStep();
                return;
            }
            // Delivery destroys go straight into the destroy cycle rather than a plain animation
            // step.
            if (CheckForDiliveryDestroy())
            {
                _boardMath.CycleOfDestroyingGame(CurrentBoard, CurTiles);
                return;
            }

            if (BoardAutoMover.AutoMoveTilesRun(this))
            {
                RunAnimationStep();
                return;
            }
            if (BoardTimerBomb.RunTimeBombs(this))
            {
                RunAnimationStep();
                return;
            }
            // The helper bonus fires once the counter reaches the repeat value and takes this
            // pass's animation; when it does not fire, the turn goes on.
            if (move == _everyMove && HalloweenHelp())
            {
                return;
            }

            // Reached only when no feature acted in this pass; the flags are re-armed and the move
            // or shuffle check follows.
            RestoreAllExtendedLogics();//Востанавливаем всё
            PreTurnCheckForShuffle();
        }
        /// <summary>
        /// Runs only after a pass where no feature fired, so flags set earlier in the turn stay set
        /// until then.
        /// </summary>
        private void RestoreAllExtendedLogics() //при каждом ходу востанавливаем кол-во ходов на бабочке, респавна фантомов и тд
        {
            BoardMathController.SetButterflyMoveAgain(CurrentBoard);
            BoardChangeColor.SetTilesChangeColorAgain(CurTiles);
            _isRespawnWolfs = false;
            IsAutoMoveRunned = false;
            IsTimeBombRunned = false;
        }
        /// <summary>
        /// Sets the same flags the other way, so that turn passes skip these features until
        /// RestoreAllExtendedLogics runs.
        /// </summary>
        public void BlockAllExtendedLogics() //если использовался перемешать, повтор, то отключаем все расширенные функции на это ход
        {
            BoardMathController.SetButterflyNotMoveAgain(CurrentBoard);
            BoardChangeColor.SetTilesNotChangeColorAgain(CurTiles);
            _isRespawnWolfs = true;
            IsAutoMoveRunned = true;
            IsTimeBombRunned = true;
        }

        UIWindowMainGame windowMG; 
        /// <summary>
        /// Counts progress toward the Halloween helper. Levels below 5 are ignored, and the repeat
        /// value is reloaded from the settings each time. Player2, the tutorial and win or
        /// recipe-done phases add nothing. No progress is counted in the turn the bonus last fired:
        /// after a bonus at turn 7, progress resumes only when CurrentTurn reaches 8. The counter
        /// is clamped at the repeat value, and the bar shows move / _everyMove, for example 2 / 3.
        /// </summary>
        public void AddHalloweenStage(GemTypes gt)
        {
            // windowMG is cached before any early return, and HalloweenHelp uses it without
            // fetching it again.
            if (windowMG == null) { windowMG = WindowManager.instance.GetWindowByName(WindowNames.MainGameView) as UIWindowMainGame; }
            if (CurLevelSettings.LevelNumber < 5) { return; }
            Debug.Log("[HALLOWEEN] add gem type: " + gt);
            _everyMove = CurLevelSettings.StickingBustersRepeatability;
            if (CurPlayer == Players.Player2 || InTutor) return;

            if (_inWinPhase || _recipeDone)
            {
                return;
            }
            
            if (_lasTurnPumpEvent + 1 > CurrentTurn) return;
            move++;
            if (move > _everyMove) move = _everyMove;
            windowMG.PumpkinProgressBarSet((float)move/(float)_everyMove);
            Debug.Log("[HALLOWEEN] " + move + "/" + _everyMove);
        }

        /// <summary>
        /// A repeat value of -1 disables the bonus. When it fires, the turn is recorded for the
        /// cooldown in AddHalloweenStage, and the state is set to InMoveAnimation before the
        /// animation step, so AnimationDone continues in the fall branch. Progress then restarts at
        /// zero.
        /// </summary>
        bool HalloweenHelp()
        {
            _everyMove = CurLevelSettings.StickingBustersRepeatability;

            if (_everyMove == -1)
            {
                Debug.Log("Not pumkin StickingBustersRepeatability");
                return false;
            }
            if (!InHalloween)
            {
                Debug.Log("Not pumkin event");
                return false;
            }
                
            _lasTurnPumpEvent = CurrentTurn;

            CurGameState = GameState.InMoveAnimation;//анимация перелета
            _boardMath.HalloweenBase(CurrentBoard, 1);
            RunAnimationStep();
            move = 0;
            windowMG.PumpkinProgressBarSet((float)move / (float)_everyMove);

            return true;
        }

        /// <summary>
        /// Grants the multicolour helper at most once per four turns: used at turn 10, it next
        /// becomes possible at turn 14. It passes only outside win phases, for Player1 outside the
        /// tutorial, and only when EcRandom.Range(0, 7) returns 0.
        /// </summary>
        public bool MultiGemHelp(Gem gem)
        {
            if (!InMultiHelp) { return false; }
            if (_lastMultiGemHelp + 4 > CurrentTurn) return false;
            if (_inWinPhase || _recipeDone)
            {
                return false;
            }
            
            if (CurPlayer == Players.Player2 || InTutor) return false;

            int r = EcRandom.Range(0, 7);
            if (r != 0) return false;

            _lastMultiGemHelp = CurrentTurn;
            if(GenerateVisual) Messenger.Broadcast(GameEvents.HelpView.ToString(), 2);
            return true;
        }

        /// <summary>
        /// The colour cache is rebuilt once more than two turns have passed since the last build:
        /// built at turn 5, it is rebuilt at turn 8. When the cache is empty or EcRandom.Range(0,
        /// 3) returns above 0, nothing changes. Otherwise the gem is reset to a base gem in one of
        /// the cached colours.
        /// </summary>
        public bool RecipeHelp(Gem gem, int[] colorsChance)
        {
            if (!InHelpRecipe) { return false; }
            if (InWinPhase || _recipeDone || CurPlayer == Players.Player2 || InTutor)
            {
                return false;
            }
            
            
            if (_lastHelpRecipe + 2 < CurrentTurn) CreateCacheForRecipeHelpV2();
            if (_recipeHelpCache.Count == 0 || EcRandom.Range(0, 3) > 0) return false;

            gem.ToNothing();
            gem.GType = GemTypes.Base;
            gem.GColor = _recipeHelpCache[EcRandom.Range(0, _recipeHelpCache.Count)];
            if (GenerateVisual) Messenger.Broadcast(GameEvents.HelpView.ToString(), 1);
            return true;
        }

        /// <summary>
        /// Caches colours still needed by FirstRecipe only: items with a positive count and a
        /// specific colour. AnyColor and colourless items are skipped. A colour needed by two items
        /// is added twice, which doubles its chance in RecipeHelp.
        /// </summary>
        private void CreateCacheForRecipeHelpV2()
        {
            _lastHelpRecipe = CurrentTurn;
            _recipeHelpCache = new List<GemColor>();
            foreach (RecipeItem r in FirstRecipe)//наполнение кэша(рецепты без нужное кол-во 0 или бульки)
            {
                if (r.CountItem>0)
                {
                    if(r.ParamItem.IsColorful() && r.ParamItem.GColor != GemColor.AnyColor)
                        _recipeHelpCache.Add(r.ParamItem.GColor);//список только цветных
                }
            }
        }

        /// <summary>
        /// Levels without delivery tiles never run a delivery destroy.
        /// </summary>
        private bool CheckForDiliveryDestroy()
        {
            if (SpawnDeliveryTiles.Count == 0) return false;
            return BoardMathController.DeliveryDestroy(CurrentBoard, CurTiles);
        }
        /// <summary>
        /// Marks wolves as already handled, so the next turn pass skips RespawnWolfs until the
        /// flags are re-armed.
        /// </summary>
        public void NoWolfRespawn() { _isRespawnWolfs = true; }
        private bool _isRespawnWolfs = false;
        /// <summary>
        /// The flag is set before the food count is read, so even a pass that finds no food uses up
        /// this turn's respawn. In AI levels each recipe's food count is read, and the current
        /// player gets the opponent's count: Player1 uses SecondRecipe's. With 0 and 3 the total is
        /// 3, Player1 gets 3, and with CountWoolfsToSwapn 2, Min spawns 2. Game types other than
        /// these two keep a count of 0.
        /// </summary>
        private bool RespawnWolfs()
        {
            if (_inWinPhase || _recipeDone)
            {
                return false;
            }
            if (WolfTiles.Count == 0) return false;
            if (_isRespawnWolfs) return false;
            _isRespawnWolfs = true;

            int itemCount = 0;
            int itemCount1 = 0;
            int itemCount2 = 0;
            if (CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)
            {
                foreach (var itemI1 in FirstRecipe)
                {
                    if (itemI1.ParamItem.GType == GemTypes.Food)
                    {
                        itemCount1 = itemI1.CountItem;
                        break;
                    }

                }

                foreach (var itemI2 in SecondRecipe)
                {

                    if (itemI2.ParamItem.GType == GemTypes.Food)
                    {
                        itemCount2 = itemI2.CountItem;
                        break;
                    }
                }

                if (itemCount1 + itemCount2 == 0) return false;
                itemCount = CurPlayer == Players.Player1 ? itemCount2 : itemCount1;

            }
            if (CurLevelSettings.TypeGame == GameTypes.ByReceptTurn)
            {
                foreach (var itemI in FirstRecipe)
                {
                    if(itemI.ParamItem.GType == GemTypes.Food)
                    {
                        itemCount = itemI.CountItem;
                        if(itemCount == 0) return false;
                        break;
                    }
                    
                }
            }

            _boardMath.RespawnWolfs(CurrentBoard, WolfTiles,Mathf.Min(CurLevelSettings.CountWoolfsToSwapn, itemCount));
            return true;
        }

        private bool CheckForChangeColor()
        {
            if (_inWinPhase || _recipeDone)
            {
                return false;
            }
            if (ChangeColorTiles == null || ChangeColorTiles.Count == 0) return false;
            bool flag = false;
            foreach (Tile tcolor in ChangeColorTiles)
            {
                if(tcolor.TileType !=TileTypes.ColorChanger || tcolor.IsChangeColor) continue;
                Gem g = CurrentBoard[tcolor.X,tcolor.Y];
                if(!g.IsColorful()) continue;

                flag = true;
                BoardGemGenerator.SetGemColorWithExcludedAndSwapColors(g, new List<GemColor> { g.GColor }, CurLevelSettings.ColorPercents, SwapColors);
                tcolor.IsChangeColor = true;
                if (GenerateVisual)
                {
                    BoardVisualController.Instance.ChangeColor(g, g.GetViewName(false));
                }
            }

            return flag;
        }

        /// <summary>
        /// When SwapByMove set _notFindMoves, this returns without searching moves or handing the
        /// turn over. The flag stays set until the next SwapByMove call.
        /// </summary>
        private void PreTurnCheckForShuffle()
        {
            if (_notFindMoves) return; //не обрабатывает очередь фичь (перемешивание)
            AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);
            
            if (AllMoves.Count == 0) ShuffleBoard();
            else PlayerMayTurn(true);
        }

        /// <summary>
        /// Chosen by the last swap and read by SwipeGemAnimationDone to pick destroy or
        /// bounce-back.
        /// </summary>
        bool _swipeIsCorrect = false;
        /// <summary>
        /// Started on the first swipe of a timed level; CheckGameWinLoose stops it on recipe
        /// completion or a time loss and restarts it otherwise.
        /// </summary>
        public CodeStage.AntiCheat.ObscuredTypes.ObscuredBool TimerIsRun;
        /// <summary>
        /// coord holds the target first and the origin second: [toX, toY, fromX, fromY]. Only the
        /// target is bounds-checked. Swipes are taken only from Player1, in CanMove and outside
        /// edit mode.
        /// </summary>
        public void TryToSwipe(int[] coord)
        {
            if (InEditMode) return;
            if (CurPlayer != Players.Player1) return;
            if (CurGameState != GameState.CanMove) return;

            if (coord.Length < 4)
                return;

            if (_curTurn == 0)
                CreatedGems.Clear();

            var p0 = new[] { coord[2], coord[3] };
            var p1 = new[] { coord[0], coord[1] };//координаты куда хотим переместить

            if (CurLevelSettings.TypeGame == GameTypes.ByReceptTime && CurrentTurn == 0)
            {
                TimerIsRun = true;
            }

            if (p1[0] < 0 || p1[1] < 0 || p1[0] >= CurrentBoard.GetLength(0) || p1[1] >= CurrentBoard.GetLength(1))
            {
                return;
            }

            MatchPoint swipePoint = new MatchPoint(CurrentBoard[p0[0], p0[1]], CurrentBoard[p1[0], p1[1]]);
            bool exist = AllMoves.Contains(swipePoint);
            CurGameState = GameState.InSwipeAnimation;


            // An invalid swipe queues an out and a back animation, with swappable flags for each
            // side. Its AnimationDone then returns to CanMove without spending a turn.
            if (!exist)
            {
                _swipeIsCorrect = false;
                var gem0 = CurrentBoard[p0[0], p0[1]];
                var gem1 = CurrentBoard[p1[0], p1[1]];


                var tile0 = CurTiles[p0[0], p0[1]];
                var tile1 = CurTiles[p1[0], p1[1]];

                BoardVisualController.Instance.AddSwipeAnimation(p0, p1, true, false,
                    gem0.IsSwapable() && tile0.IsSwapable(), gem1.IsSwapable() && tile1.IsSwapable());
                BoardVisualController.Instance.AddSwipeAnimation(p0, p1, false, true, gem0.IsSwapable() && tile0.IsSwapable(), gem1.IsSwapable() && tile1.IsSwapable());

                RunAnimationStep();

                return;
            }

            _swipeIsCorrect = true;
            if (_saveSession)
            {
                TurnData td = SessionHelper.GenerateDataFromTurn(CurrentTurn, CurrentBoard, CurTiles, FirstRecipe, CurrentScore, swipePoint);
                Session.SessionsTurns[CurrentTurn] = td;
            }

            // The seed is loaded for the turn number before the increment in NewTurn, matching the
            // key under which the session snapshot was stored.
            Session.LoadSeedSession(CurrentTurn);

            _boardMath.SwapTwoGems(CurrentBoard, p0, p1);//произошлы анимация и уничтожение


            NewTurn();

        }


        bool _notFindMoves = false;

        /// <summary>
        /// Plays an AI move. Unlike SwapByMove it does not call NewTurn, so CurrentTurn stays the
        /// same; only the combo is reset.
        /// </summary>
        public void AiSwap(MatchPoint p)
        {
            CurGameState = GameState.InSwipeAnimation;

            _swipeIsCorrect = true;
            Session.LoadSeedSession(CurrentTurn);
            _boardMath.SwapTwoGems(CurrentBoard, p.Gem1, p.Gem2);
            _currentCombo = 0;

        }

        /// <summary>
        /// Same path as an accepted player swipe, but without the move check or the session
        /// snapshot.
        /// </summary>
        public void SwapByMove(MatchPoint p, bool notFindMoves = false)
        {

            _notFindMoves = notFindMoves;
            CurGameState = GameState.InSwipeAnimation;
            _swipeIsCorrect = true;
            Session.LoadSeedSession(CurrentTurn);
            _boardMath.SwapTwoGems(CurrentBoard, p.Gem1, p.Gem2);
            NewTurn();
        }

        public int GetCombo() { return _currentCombo; }

        /// <summary>
        /// Goes through the property, so the turn change is broadcast before the combo resets.
        /// </summary>
        private void NewTurn()
        {
            CurrentTurn++;
            _currentCombo = 0;
        }

        public void DisableCombo()
        {
            _currentCombo = 0;
        }

        public bool RegisterGemForRecipe(Gem gem, out string spname)//регистрация взрыва фигуры - используется для анимации счётчика рецепта, происходит только с обычными фигурками, не типами +
        {
            return RecipeHelper.CheckInRecipe(CurPlayer == Players.Player1 ? FirstRecipe : SecondRecipe, gem, out spname, true);
        }
        /// <summary>
        /// outTile is always the tile under the gem, whether or not it is honey.
        /// </summary>
        public bool CheckGemHunny(Gem gem,out Tile outTile)//регистрация взрыва фигуры - используется для анимации счётчика рецепта, используется только для фигурко на хани
        {
            bool onHunny = BoardMathController.CheckGemOnHunny(CurTiles, gem, true);
            outTile = CurTiles[gem.X, gem.Y];
            return onHunny;
        }
        /// <summary>
        /// Raises the limit by 5 turns in turn and AI levels and by 30 seconds in timed levels.
        /// PlayerMayTurn then sets CanMove, which re-runs CheckGameWinLoose: with TurnToLoose 20
        /// and CurrentTurn 20, the limit becomes 25, 20 &gt;= 25 fails and play resumes.
        /// </summary>
        public void AddContinueGame()//диалоги после проигрыша
        {
            switch (CurLevelSettings.TypeGame)
            {
                case GameTypes.ByReceptTurn:
                    AddTurnsToContinue(5);
                    break;
                case GameTypes.ByAIRecipeAI:
                    AddTurnsToContinue(5);
                    break;
                case GameTypes.ByReceptTime:
                    AddTimeToContinue(30);
                    break;
            }
            PlayerMayTurn();
        }
        /// <summary>
        /// The opening wolf spawn uses the full CountWoolfsToSwapn, without the recipe food cap
        /// that RespawnWolfs applies.
        /// </summary>
        public void StartGame()
        {
            if (WolfTiles.Count <= 0)
                return;
            if (InEditMode)
                return;

            _boardMath.RespawnWolfs(CurrentBoard, WolfTiles,CurLevelSettings.CountWoolfsToSwapn);
            if (GenerateVisual)
                RunAnimationStep();
        }
        public void AddTurnsToContinue(int t)
        {
            var cls = CurLevelSettings;
            cls.TurnToLoose += t;

            if (GenerateVisual)
                Messenger.Broadcast(GameEvents.AddTurns.ToString(), t);
        }
        public void AddTimeToContinue(float t)
        {
            var cls = CurLevelSettings;
            cls.TimeToLoose += t;
        }

        /// <summary>
        /// Called once the recipe is done. If no turns remain or the win phase already ran, it
        /// finishes; otherwise the score is kept and the turns left become bonuses: with
        /// TurnToLoose 25 and CurrentTurn 20, WinPhasePre gets 5.
        /// </summary>
        private void LevelCompliteBonuses()//запускается после тех ситуаций когда игрок заработал нужные фигурки, но остались ещё ходы и нужно их отработать
        {
            if (CurrentTurn == CurLevelSettings.TurnToLoose || _inWinPhase)//Если последний ход
            {
                if (ScorePreWin == 0) ScorePreWin = CurrentScore;
                WinPhaseEnd();
                return;
            }
            ScorePreWin = CurrentScore;
            WinPhasePre();
        }

        /// <summary>
        /// The recipe is checked first, so finishing it on the last turn counts as a win rather
        /// than a loss. The first completion switches to InWinAnimationPre0 and plays the pre-win
        /// effect, or without visuals goes straight on through AnimationDone; later calls go
        /// directly to LevelCompliteBonuses. Then come the time limit for timed and AI levels, the
        /// AI finishing its own recipe, and the turn limit: CurrentTurn 20 with TurnToLoose 20
        /// loses.
        /// </summary>
        public void CheckGameWinLoose()
        {
            if (RecipeHelper.RecipeIsDone(FirstRecipe))//на пополнение рецепта
            {
                TimerIsRun = false;
                if (!_recipeDone)
                {
                    _recipeDone = true;
                    CurGameState = GameState.InWinAnimationPre0;
                    if (GenerateVisual)
                    {
                        BoardVisualController.Instance.PreWinEffect();
                    }
                    else
                    {
                        AnimationDone();
                    }
                    return;
                }
                LevelCompliteBonuses();
                return;
            }
            if (CurLevelSettings.TypeGame == GameTypes.ByReceptTime || CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)
            {
                if (GameTimer >= CurLevelSettings.TimeToLoose)
                {
                    TimerIsRun = false;
                    Ltype = LoosesTypes.ByTime;
                    CurGameState = GameState.Loose;
                }
                else
                {
                    TimerIsRun = true;
                }

            }

            // A time loss just decided above ends the checks here.
            if (CurGameState == GameState.Loose) return;

            if (CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI && RecipeHelper.RecipeIsDone(SecondRecipe))
            {
                Ltype = LoosesTypes.ByAIWin;
                CurGameState = GameState.Loose;
                return;
            }

            if (CurLevelSettings.TypeGame == GameTypes.ByReceptTurn || CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)//по количеству ходов
            {
                if (CurrentTurn >= CurLevelSettings.TurnToLoose)
                {
                    Ltype = LoosesTypes.ByTurns;
                    CurGameState = GameState.Loose;
                }
            }
        }


        /// <summary>
        /// _inWinPhase is set before the state change, so the CanMove that follows does not pass
        /// the turn. The remaining turn count goes to BoardMathController, and the fall branch of
        /// AnimationDone continues.
        /// </summary>
        private void WinPhasePre()
        {
            _inWinPhase = true;
            CurGameState = GameState.InMoveAnimation;
            _boardMath.WinPhasePre(CurrentBoard, CurLevelSettings.TurnToLoose - CurrentTurn);

            RunAnimationStep();
        }

        /// <summary>
        /// While BoardMathController still reports winnings to clear, another destroy and animation
        /// round runs; when it reports none, the state becomes Win, which AnimationDone leaves
        /// alone.
        /// </summary>
        private void WinPhaseEnd()
        {
            int findWin = _boardMath.WinPhaseEnd(CurrentBoard);
            if (findWin > 0)
            {
                RundDestroy();
                RunAnimationStep();
                return;
            }
            CurGameState = GameState.Win;
        }

        /// <summary>
        /// Hands out the live arrays, not copies, so changes made by the caller affect this game.
        /// </summary>
        public void GetCurrentBoard(out Gem[,] b, out Tile[,] t) { b = CurrentBoard; t = CurTiles; }

        /// <summary>
        /// Turns left, for example 25 - 20 = 5.
        /// </summary>
        public int TurnToLoose()
        {
            return CurLevelSettings.TurnToLoose - CurrentTurn;
        }

        public void PrintCurLevel()
        {
            BoardConvertCopyCreate.PrintBoardAll(CurrentBoard);
            BoardConvertCopyCreate.PrintTileBoardAll(CurTiles);
            Debug.Log(CollectionHelpers.ListToString(FirstRecipe, "\n"));
        }

        /// <summary>
        /// With visuals, each gem's view name is taken before and after the shuffle so the
        /// animation can morph every gem from its old look to its new one. In both paths the state
        /// becomes InShuffleAnimation before the step, so AnimationDone searches moves again and
        /// passes the turn.
        /// </summary>
        public void ShuffleBoard()
        {
            if (GenerateVisual)
            {
                var getAllShuffableGems = BoardShuffle.FindAllShuffableGems(CurrentBoard, CurTiles, false);
                var viewNames0 = new List<string>();
                var viewNames1 = new List<string>();


                foreach (var g in getAllShuffableGems)
                {
                    viewNames0.Add(g.GetViewName(false));
                }

                BoardShuffle.ShuffleBoard(CurrentBoard, CurTiles, getAllShuffableGems, CurLevelSettings.ColorPercents, SwapColors);

                foreach (var g in getAllShuffableGems)
                {
                    viewNames1.Add(g.GetViewName(false));
                }

                CurGameState = GameState.InShuffleAnimation;
                BoardVisualController.Instance.StartShuffleBoard(getAllShuffableGems, viewNames0, viewNames1);
                BoardMathController.CleanInSearch(CurrentBoard);
                RunAnimationStep();
            }
            else
            {
                BoardShuffle.ShuffleBoard(CurrentBoard, CurTiles, CurLevelSettings.ColorPercents, SwapColors);
                BoardMathController.CleanInSearch(CurrentBoard);
                CurGameState = GameState.InShuffleAnimation;
                RunAnimationStep();
            }


        }

        public void CurrentBoardToLevelSettings()
        {
            CurLevelSettings = CreateLevelSettingsFromCurrentView();
        }

        /// <summary>
        /// Writes the live board, tiles and recipes into CurLevelSettings and returns it. The
        /// arrays are stored by reference, so later play changes them there as well; Init copies
        /// them again before use.
        /// </summary>
        public LevelSettings CreateLevelSettingsFromCurrentView()
        {
            LevelSettings ls = CurLevelSettings;
            ls.Tiles = CurTiles;
            ls.BoardGems = CurrentBoard;
            ls.Recipe = FirstRecipe;
            ls.RecipeSecond = SecondRecipe;

            ls.UpdateTasks();

            return ls;
        }

        /// <summary>
        /// The thief view is checked before drawing. Auto-chaining can be skipped, and drawing
        /// happens only with visuals.
        /// </summary>
        public void RepaintLevel(bool autoChain = true)
        {
            BoardButterfly.CheckBoardForThiefView(this);
            if (autoChain)
                _boardMath.AutoChainTiles(CurrentBoard, CurTiles);
            if (GenerateVisual)
                BoardVisualController.Instance.DrawBoard(CurrentBoard, CurTiles, SpawnDeliveryTiles.Count>0);
        }

        /// <summary>
        /// Restores a saved turn. CurrentTurn goes through the property, so ChangeTurn is
        /// broadcast. Moves are searched after the repaint, so AllMoves fits the loaded board.
        /// </summary>
        public void LoadDataFromTurn(TurnData td)
        {
            CurrentBoard = BoardConvertCopyCreate.BoardFromList(td.SizeX, td.SizeY, td.Board);
            CurTiles = BoardConvertCopyCreate.BoardFromList(td.SizeX, td.SizeY, td.Tiles);
            FirstRecipe = td.CurRecipe;
            SecondRecipe = td.SecondRecipe;

            CurrentScore = td.Score;
            CurrentTurn = td.Turn;
            _lastTurn = td.Move;
            RepaintLevel();

            if (_lastTurn != null)
                BoardVisualController.Instance.ShowLastMoveOnSession(_lastTurn);

            AllMoves = BoardMathController.FindAllMoves(CurrentBoard, CurTiles);
        }

        /// <summary>
        /// Plays a fixed bounce-back swipe from cell (0,0) downward with the last animation flag
        /// set. _swipeIsCorrect is false, so when it finishes, control returns to CanMove and no
        /// turn is spent.
        /// </summary>
        public void FakeSwap()
        {
            var from = new[] { 0, 0 };
            var direct = Direct.Down;


            float pre =Time.realtimeSinceStartup;
            if (InEditMode) return;
            if (CurGameState != GameState.CanMove) return;


            if (_curTurn == 0)
                CreatedGems.Clear();

            if (CurLevelSettings.TypeGame == GameTypes.ByReceptTime && CurrentTurn == 0)
            {
                TimerIsRun = true;
            }

            var p0 = new[] { from[0], from[1] };
            var p1 = new[] { from[0] + GemVisualConfig.GetOffsetByDirect(direct)[0], from[1] + GemVisualConfig.GetOffsetByDirect(direct)[1] };

            int nCoordX = from[0] + GemVisualConfig.GetOffsetByDirect(direct)[0];
            int nCoordY = from[1] + GemVisualConfig.GetOffsetByDirect(direct)[1];

            if (nCoordX < 0 || nCoordY < 0 || nCoordX >= CurrentBoard.GetLength(0) || nCoordY >= CurrentBoard.GetLength(1))
            {
                return;
            }

            MatchPoint swipePoint = new MatchPoint(CurrentBoard[from[0], from[1]], CurrentBoard[nCoordX, nCoordY]);
             bool exist = AllMoves.Contains(swipePoint);
            CurGameState = GameState.InSwipeAnimation;

                _swipeIsCorrect = false;
                var gem0 = CurrentBoard[p0[0], p0[1]];
                var gem1 = CurrentBoard[p1[0], p1[1]];

                BoardVisualController.Instance.AddSwipeAnimation(p0, p1, true,false,gem0.IsSwapable(),gem1.IsSwapable(),true);
                BoardVisualController.Instance.AddSwipeAnimation(p0, p1, false, true, gem0.IsSwapable(), gem1.IsSwapable(), true);

                RunAnimationStep();
        }
        /// <summary>
        /// Returns null off the board, bounded by CurrentBoard's size, so (-1, 0) gives null
        /// instead of throwing.
        /// </summary>
        public Tile GetTileByCoords(int x, int y) { return (x < 0 || y < 0 || x >= CurrentBoard.GetLength(0) || y >= CurrentBoard.GetLength(1)) ? null : CurTiles[x, y]; }
    }
}
