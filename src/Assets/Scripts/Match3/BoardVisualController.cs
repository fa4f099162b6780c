/*
 * Turns logical match-3 board events into queued visual work on per-cell gem and tile objects.
 * This covers swaps, falls, teleports, destruction effects, special-gem creation, win and pumpkin
 * sequences, and score popups. It keeps a grid of GemMono views parallel to the logic board, and
 * every method that moves a gem also rewrites that grid so each cell's view carries the logic gem
 * now in it. Most methods only append actions or action chains to a view's queue. Playback starts
 * later with StartAnimations over the objects registered through AddObjToStackAnimation, and
 * EndAnimationCallBack tells the game controller once every registered object has finished. The
 * controller is a scene singleton reached through Instance, which stays null until Awake has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Match3 {
    public class BoardVisualController : MonoBehaviour {
        /// <summary>
        /// Set by the first Awake. It stays null until then, so Instance returns null to any caller
        /// that runs earlier.
        /// </summary>
        private static BoardVisualController _sInstance;

        /// <summary>
        /// Visual gems are indexed [X, Y] like the logic board. The first dimension (X) maps to the
        /// vertical screen axis and grows downward; the second (Y) maps to the horizontal axis, as
        /// GetDeltaMoveDirectOne and the line effects show. Entries are swapped and overwritten as
        /// gems move, so the view in a cell can change during one turn.
        /// </summary>
        private GemMono[,] _visualBoardGems;
        /// <summary>
        /// Tile views produced by TileCreator in DrawBoard. GetTileByCoords bounds-checks against
        /// the gem grid's dimensions, so both grids are expected to share one size.
        /// </summary>
        private TileMono[,] _visualBoardTiles;

        /// <summary>
        /// Seconds to animate a fall of one tile. The non-straight fall helpers split it into two
        /// halves around an instant jump.
        /// </summary>
        public float _durFallOneTile;

        public Transform SimpleDestroyEffect;
        public Transform LineDestroyEffect;
        public Transform SmartCircleEffect;
        public Transform ScoreEffect;
        public Transform FlyGemEffect;
        public Transform CookieTileEffect;
        public Transform ChocolateTileEffect;
        public Transform IceTileEffect;
        public List<Color32> ParticlesColors;
        public List<Color32> GemScoreColors;

        /// <summary>
        /// Cell lists for each multicolor activation, keyed by the number a first multicolor gem
        /// carries in FirstMulticolorNumber. TryAnimateMulticolor reads from it, and it is emptied
        /// when all queued animations finish.
        /// </summary>
        public Dictionary<int, List<CoordinatsPair>> MulticolorListContainer = new Dictionary<int, List<CoordinatsPair>>();
        public float DurationFill;

        /// <summary>
        /// Pixels per board cell. Every tile-unit offset is multiplied by it, so (1, 0) becomes
        /// (120, 0) with the default.
        /// </summary>
        public int TileSize = 120;

        /// <summary>
        /// Each sound field is converted to its enum name string before it goes into an
        /// EcMasterAudioSound.
        /// </summary>
        public SoundNames CorrectSwapSound;
        public SoundNames InCorrectSwapSound;
        public SoundNames DestroySound;
        public SoundNames DestroyDiagSound;
        public SoundNames DestroyRowSound;
        public SoundNames DestroyColSound;
        public SoundNames CreateSpecialGemSound;

        /// <summary>
        /// Tween durations in seconds. SwapSpeed and ButterFlySpeed time the swap moves, and
        /// AutoMoveSpeed times one step of an auto-moved gem.
        /// </summary>
        public float SwapSpeed = 0.3f;
        public float ButterFlySpeed = 0.3f;
        public float AutoMoveSpeed = 1.0f;
        public float CreateSpecialGemTime = 0.25f;
        public float DestroyTime = 0.5f;
        public float RecipeFlyTime = 1.0f;
        public float ScoreFlyToTopTime = 0.8f;
        public float ScoreFadeTime = 0.8f;
        public float TimeHunnyDestroy = 0.5f;
        public float TimeWolfHide = 0.35f;
        public float TimeWolfSpawn = 0.65f;

        public float completeFallingDuration = 0.25f;
        public float completeFallingXScale = 0.5f;
        public float completeFallingYScale = 0.5f;
        public float completeFallingYOffset = 0.5f;

        public float DestroySimpleGemOffsetX = 50;
        public float DestroySimpleGemOffsetY = 50;
        public float DestroySimpleGemScaleTo = 0.5f;

        public string SimpleDestroyEffect_name = "SimpleDestroyEffect";

        [Header("JUMP FALLING AND FLYING SETTINGS")]
        public float jumpPower = 0.2f;
        public int jumpNumber = 1;
        public float jumpFlyingTimeRange = 0.25f;
        public float jumpFlyingSpeed = 1.5f;

        [Header("GEM ANIM")]
        public float startScaleTime = 0.25f;
        public float startMaxDelayScaleTime = 0.4f;
        public float startScaleValue = 1.3f;
        public float startMaxOffsetPos_X = 0.2f;
        public float startMaxOffsetPos_Y = 0f;
        public float MaxGemRotation = 360;
        public float MinGemRotation = -360;

        [Header("SWAP ANIM")]
        public float GemSwapOffset = 50;
        public Ease GemSwapEase = Ease.InSine;
        public float GemSwapScale = 1.5f;
        public float GemSwapSpeedMultiplier = 1.0f;
        public float GemSwapRotation = 180f;

        [Header("HELPER ANIM")]
        public float GemsHelpDuration = 0.3f;
        public float GemsHelpScale = 1.2f;
        public float GemsHelpRotation = 0.2f;
        public float GemsHelpCooldown = 5.0f;

        [Header("SCORE ANIM ON GEM")]
        public float GemScoreScaleMax = 1.5f;
        public float GemScoreScaleMin = 1.2f;
        public float GemScoreScaleTimeToMax = 0.4f;
        public float GemScoreScaleTimeToMin = 0.2f;
        public float GemScoreScaleTimeOnScreen = 0.2f;
        public float GemScoreScaleTimeOnDissapear = 0.2f;

        public float GemScoreOffset_X = 0.5f;
        public float GemScoreOffset_Y = 0.5f;
        public float GemScoreOffset_Y_dissapear = 0.5f;
        public float GemScoreOffsetPowerY = -0.2f;

        /// <summary>
        /// Idle animators that GemRandomAnimationsCooldown picks from at random. AddGemAnim and
        /// RemoveGemAnim keep this list free of duplicates.
        /// </summary>
        private List<FruitAnimationController> ActiveGemAnimators = new List<FruitAnimationController>();

        public BoardVisualController() {

        }

        public static BoardVisualController Instance {
            get {
                return _sInstance;
            }
        }

        /// <summary>
        /// Keeps the first instance and initializes it. Any later instance has its whole GameObject
        /// destroyed, so only one controller drives the board.
        /// </summary>
        private void Awake() {
            if (_sInstance == null) {

                _sInstance = this;
                _sInstance.Init();
            } else {
                Debug.LogWarning("SINGLTONE DESTROY - some times this problem");
                Destroy(gameObject);
            }
        }
        /// <summary>
        /// The score is held in an ObscuredInt from the anti-cheat library, which keeps the value
        /// encrypted in memory.
        /// </summary>
        private ObscuredInt _curScore;
        public ObscuredInt CurrentScore {
            get { return _curScore; }
            // Writes are ignored unless the current player is Player1. On any other player's turn,
            // nothing is stored and no ChangeScore broadcast is sent.
            set {
                if (GameLoader.Instance.CurGC.CurPlayer == Players.Player1) {
                    _curScore = value;
                    Messenger.Broadcast(GameEvents.ChangeScore.ToString(), _curScore);
                }
            }
        }

        /// <summary>
        /// Runs for as long as its coroutine lives, after Init starts it. Each round waits a whole
        /// 3 to 6 seconds, because the integer Random.Range excludes its upper bound. It then
        /// schedules 2 to 4 idle animations on registered gems.
        /// </summary>
        private IEnumerator GemRandomAnimationsCooldown() {
            while (true) {
                yield return new WaitForSeconds(Random.Range(3, 7));
                int maxAnims = Random.Range(2, 5);
                int rndrng = 0;
                while (maxAnims > 0) {
                    maxAnims--;
                    // An empty DOVirtual.Float tween serves only as a timer. Its length is the
                    // remaining count after decrementing, times 0.2 s. For maxAnims 3 the delays
                    // come out as 0.4, 0.2 and 0 seconds, so the animations land in a short burst.
                    DOVirtual.Float(0, 1, maxAnims * 0.2f, (float value) => { }).OnComplete(() => {
                        rndrng = Random.Range(0, ActiveGemAnimators.Count - 1);
                        if (ActiveGemAnimators.Count - 1 >= rndrng && ActiveGemAnimators[rndrng] != null) {
                            ActiveGemAnimators[rndrng].RunRandomAnimation();
                        }
                    });
                }
            }
        }

        public void AddGemAnim(FruitAnimationController value) {
            if (!ActiveGemAnimators.Contains(value))
                ActiveGemAnimators.Add(value);
        }

        public void RemoveGemAnim(FruitAnimationController value) {
            if (ActiveGemAnimators.Contains(value))
                ActiveGemAnimators.Remove(value);
        }

        /// <summary>
        /// Acts only for the gem flagged as the first of a multicolor activation. It queues an
        /// EcMulticolor with that activation's cell list, then clears the flag so later destroy
        /// calls for the same gem do not queue it again. The dictionary indexer throws
        /// KeyNotFoundException if no list was stored under the gem's number.
        /// </summary>
        private void TryAnimateMulticolor(Gem gem, string newSpriteName = "MultiColor") {
            if (gem.IsFirstMulticolor) {
                Debug.Log("this multicolor gem: " + gem);
                _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcMulticolor {
                    ListGems = MulticolorListContainer[gem.FirstMulticolorNumber],
                    NewSpriteName = newSpriteName
                });
                gem.IsFirstMulticolor = false;
            }
        }

        public void ClearAllListGems() {
            MulticolorListContainer.Clear();
        }

        private void Init() {
            for (int i = 0; i < 100; i++) {
                MoveSeqToObj(gameObject);
            }

            // Looks up the main game view to get the turns label (the target of win flights) and
            // the butterfly exit point (the target of FlyToCharacter). If the window is missing,
            // the method returns before the idle-animation coroutine starts, and both targets stay
            // null.
            var window = WindowManager.instance.GetWindowByName(WindowNames.MainGameView) as Assets.Scripts.Match3.UI.UIWindowMainGame;
            if (window == null) {
                Debug.LogError("ERORR NOT FOUND " + WindowNames.MainGameView.ToString());
                return;
            }
            _turnsLabel = window.TurnLabel.transform;
            _thiefTarget = window.ButterflyExitPos;

            // Stops any earlier idle-animation coroutine so that a second Init cannot leave two
            // loops running.
            if (curGemRandomAnimationsCooldown != null)
                StopCoroutine(curGemRandomAnimationsCooldown);

            curGemRandomAnimationsCooldown = GemRandomAnimationsCooldown();
            StartCoroutine(curGemRandomAnimationsCooldown);
        }
        /// <summary>
        /// Destination of FlyToCharacter, taken from the main game window in Init.
        /// </summary>
        Transform _thiefTarget;

        private IEnumerator curGemRandomAnimationsCooldown;

        private void MoveSeqToObj(GameObject generatedObject) {
            var seq = DOTween.Sequence();
            var move = generatedObject.transform.DOLocalMove(new Vector3(10, 10, 10), 1);
            seq.Append(move);
            var scale = generatedObject.transform.DOScale(new Vector3(10, 10, 10), 1);
            seq.Append(scale);
        }

        /// <summary>
        /// Builds the tile and gem views from the logic arrays and replaces both grids. It then
        /// names auto-move tiles and places animals from the same tile data. The DrawBoard
        /// broadcast comes last so that listeners see finished grids.
        /// </summary>
        public void DrawBoard(Gem[,] board, Tile[,] tb, bool hasDelivery) {
            _visualBoardTiles = TileCreator.Instance.DrawTiles(tb, hasDelivery);
            _visualBoardGems = GemsCreator.instance.DrawBoard(board);
            BoardAutoMover.GetNameAutoMoveTile(_visualBoardTiles);
            AnimalCreator.Instance.RepositionAnimals(tb);
            Messenger.Broadcast(GameEvents.DrawBoard.ToString());
        }

        /// <summary>
        /// Does nothing before the first DrawBoard, while the gem grid is still null. Otherwise it
        /// asks every gem view to refresh its look from its logic gem.
        /// </summary>
        public void RePaintBoard() {
            if (_visualBoardGems == null) {
                return;
            }

            foreach (var mono in _visualBoardGems) {
                mono.SetView();
            }
        }

        /// <summary>
        /// Expects an array whose first two entries are X and Y. Any coordinate outside the grid
        /// returns null instead of throwing; for example, {-1, 0} or {rows, 0} both give null.
        /// </summary>
        public GemMono GetGemByCoords(int[] c) {
            if (c[0] < 0 || c[1] < 0 || c[0] >= _visualBoardGems.GetLength(0) || c[1] >= _visualBoardGems.GetLength(1)) {
                return null;
            }

            return _visualBoardGems[c[0], c[1]];
        }

        public GemMono GetGemByCoords(CoordinatsPair c) {
            if (c.X < 0 || c.Y < 0 || c.X >= _visualBoardGems.GetLength(0) || c.Y >= _visualBoardGems.GetLength(1)) {
                return null;
            }

            return _visualBoardGems[c.X, c.Y];
        }

        public TileMono GetTileByCoords(int[] c) {
            return GetTileByCoords(c[0], c[1]);
        }

        public TileMono GetTileByCoords(CoordinatsPair c) {
            return GetTileByCoords(c.X, c.Y);
        }

        /// <summary>
        /// Returns null outside the board. The two overloads above forward here.
        /// </summary>
        public TileMono GetTileByCoords(int x, int y) {
            if (x < 0 || y < 0 || x >= _visualBoardGems.GetLength(0) || y >= _visualBoardGems.GetLength(1)) {
                return null;
            }

            return _visualBoardTiles[x, y];
        }

        public void SetDebugViewTiles() {
            foreach (var mono in _visualBoardTiles) {
                mono.SetDebugStaff();
            }
        }

        /// <summary>
        /// Switches the debug view off for every gem, then on for each listed cell. Each entry
        /// packs a cell as X * 10000 + Y, so 30005 means X 3, Y 5.
        /// </summary>
        public void SetDebugViewGems(List<int> list) {
            foreach (var mono in _visualBoardGems) {
                mono.SetDebugView(false);
            }
            foreach (var index in list) {
                _visualBoardGems[index / 10000, index % 10000].SetDebugView(true);
            }
        }

        /// <summary>
        /// The three lists are parallel: gems[i] shows nb[i] before its flight and na[i] after.
        /// Start delays are spread evenly over one second, so four gems start at 0, 0.25, 0.5 and
        /// 0.75 s.
        /// </summary>
        public void StartShuffleBoard(List<Gem> gems, List<string> nb, List<string> na) {
            float delay = 0;
            float deltaDelay = 1f / gems.Count;
            for (int i = 0; i < gems.Count; i++) {
                var gem = gems[i];
                Vector3[] cart;
                // Gems in the lower half of the columns arc out to the right and the rest arc to
                // the left; on a nine-column board that is Y < 4, so columns 0 to 3. Both paths
                // start and end at the zero offset, so each gem comes back to its own cell.
                if (gem.Y < _visualBoardGems.GetLength(1) / 2) {
                    cart = new Vector3[] { Vector3.zero, new Vector3(480, 70, 0), new Vector3(520, 460, 0), new Vector3(400, 700, 0), new Vector3(80, 600, 0), new Vector3(0, 0, 0) };
                } else {
                    cart = new Vector3[] { Vector3.zero, new Vector3(-480, 70, 0), new Vector3(-520, 460, 0), new Vector3(-400, 700, 0), new Vector3(-80, 600, 0), new Vector3(0, 0, 0) };
                }
                _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcCartFly {
                    SpriteNameAfter = na[i],
                    SpriteNameBefore = nb[i],
                    ParticleEffect = FlyGemEffect,
                    TimeWait = delay,
                    Path = cart
                });
                delay += deltaDelay;
            }
        }

        /// <summary>
        /// Starts a DOMove tween at once instead of queueing an action, so it plays independently
        /// of StartAnimations. The target comes from Init.
        /// </summary>
        public void FlyToCharacter(Gem thief) {
            var thiefMono = MonoGemByGem(thief);
            thiefMono.transform.DOMove(_thiefTarget.position, ThiefFlyToCharacter);
        }

        private GemMono MonoGemByGem(Gem g) {
            return _visualBoardGems[g.X, g.Y];
        }

        /// <summary>
        /// Objects whose queues StartAnimations plays. Duplicates are refused because
        /// EndAnimationCallBack compares its finished count with this list's size.
        /// </summary>
        private List<ObjectMono> _currentStack = new List<ObjectMono>();
        public void AddObjToStackAnimation(ObjectMono gem) {
            if (_currentStack.Contains(gem)) {
                return;
            }
            _currentStack.Add(gem);
        }

        /// <summary>
        /// Only relabels the view at g1's cell with g2 as its logic gem; the grid itself is not
        /// rearranged.
        /// </summary>
        public void MoveGem(Gem g1, Gem g2) {
            _visualBoardGems[g1.X, g1.Y].LogicGem = g2;
            _visualBoardGems[g1.X, g1.Y].SetName();
        }

        /// <summary>
        /// First the view at g2's cell takes g1 and the view at g1's cell takes g2; then the two
        /// array entries are exchanged. Each view therefore ends at the cell of the logic gem it
        /// carries. For example, view A at g1 and view B at g2 end as B at g1 holding g1, and A at
        /// g2 holding g2.
        /// </summary>
        public void Swap(Gem g1, Gem g2) {
            var tmpGem = _visualBoardGems[g2.X, g2.Y];
            _visualBoardGems[g2.X, g2.Y].LogicGem = g1;
            _visualBoardGems[g2.X, g2.Y].SetName();

            _visualBoardGems[g1.X, g1.Y].LogicGem = g2;
            _visualBoardGems[g1.X, g1.Y].SetName();

            _visualBoardGems[g2.X, g2.Y] = _visualBoardGems[g1.X, g1.Y];
            _visualBoardGems[g1.X, g1.Y] = tmpGem;
        }

        /// <summary>
        /// The _animationIsPlay flag blocks re-entry. An empty stack still broadcasts
        /// PlayAnimations but then reports AnimationDone at once, so the game flow never waits for
        /// animations that will not come.
        /// </summary>
        public void StartAnimations() {
            if (_animationIsPlay) {
                Debug.LogWarning("RunAnimation in run");
                return;
            }
            _animationIsPlay = true;
            Messenger.Broadcast(GameEvents.PlayAnimations.ToString());
            if (_currentStack.Count == 0) {
                Debug.Log("NO animation is done");
                _animationIsPlay = false;
                GameLoader.Instance.CurGC.AnimationDone();
                return;
            }
            foreach (var gemMono in _currentStack) {
                gemMono.PlayChainQueue();
            }
        }

        /// <summary>
        /// True from StartAnimations until the last object reports back through
        /// EndAnimationCallBack.
        /// </summary>
        private bool _animationIsPlay;
        private int _doneCounter;
        /// <summary>
        /// Each call counts one finished object. When the count reaches the stack size, the flag,
        /// counter and stack are reset, the finishing object's end hook runs, the multicolor lists
        /// are cleared and the controller is told AnimationDone. With three objects on the stack,
        /// only the third call does this.
        /// </summary>
        public void EndAnimationCallBack(ObjectMono gem) {
            _doneCounter++;
            if (_currentStack.Count == _doneCounter) {
                _animationIsPlay = false;
                _doneCounter = 0;
                _currentStack = new List<ObjectMono>();
                gem.OnEndOfAllGemsActionsQueue();
                ClearAllListGems();
                GameLoader.Instance.CurGC.AnimationDone();
            }
        }

        public Vector3 GetgemPos(int x, int y) {
            return _visualBoardGems[x, y].transform.position;
        }

        /// <summary>
        /// p1 and p2 are [X, Y] cells. invert flips the direction of both moves, and fake plays a
        /// 0.05 s move with no sound. swapFirst and swapSecond let either gem be left out. Only the
        /// views move here; the grid is not rewritten.
        /// </summary>
        public void AddSwipeAnimation(int[] p1, int[] p2, bool correctSwap = true, bool invert = false, bool swapFirst = true, bool swapSecond = true, bool fake = false) {
            var gem1 = _visualBoardGems[p1[0], p1[1]];
            int invertKoeff = invert ? -1 : 1;
            var deltaMove = GetDeltaMoveDirectOne(p2[0], p2[1], p1[0], p1[1]) * invertKoeff;

            // A move counts as horizontal only when its screen y is about zero and its x is not. A
            // zero delta therefore gives false, and so does a diagonal one.
            bool isHorizontalMove = Math.Abs(deltaMove.y) < 0.01f;
            if (Math.Abs(deltaMove.x) < 0.01f) {
                isHorizontalMove = false;
            }
            if (swapFirst) {
                MoveGem(_visualBoardGems[p1[0], p1[1]], deltaMove, fake ? 0.05f : SwapSpeed, Ease.Linear, true, false, isHorizontalMove);
            }
            if (swapSecond) {
                MoveGem(_visualBoardGems[p2[0], p2[1]], deltaMove * -1, fake ? 0.05f : SwapSpeed, Ease.Linear, false, true, isHorizontalMove);
            }
            if (fake) {
                return;
            }
            // The swap sound is joined onto the first gem's queue. correctSwap selects between the
            // correct-swap and incorrect-swap sounds.
            var ec = new EcMasterAudioSound {
                SoundName = correctSwap ? CorrectSwapSound.ToString() : InCorrectSwapSound.ToString()
            };
                gem1.JoinEcAction(ec);

        }

        /// <summary>
        /// Works like a real swap but at ButterFlySpeed. The first gem also plays a 24 fps sprite
        /// animation named after the second gem's view, together with the thief sound and the
        /// correct-swap sound.
        /// </summary>
        public void AddButterflySwipeAnimation(int[] p1, int[] p2) {
            var gem1 = _visualBoardGems[p1[0], p1[1]];
            var gem2 = _visualBoardGems[p2[0], p2[1]];
            var deltaMove = GetDeltaMoveDirectOne(p2[0], p2[1], p1[0], p1[1]);
            bool isHorizontalMove = Math.Abs(deltaMove.y) < 0.01f;
            if (Math.Abs(deltaMove.x) < 0.01f) {
                isHorizontalMove = false;
            }
            MoveGem(_visualBoardGems[p1[0], p1[1]], deltaMove, ButterFlySpeed, Ease.Linear, true, false, isHorizontalMove);
            gem1.JoinEcAction(new EcSpriteAnimation {
                Fps = 24,
                SpriteNamePrefix = gem2.LogicGem.GetViewName()
            });

            gem1.JoinEcAction(new EcMasterAudioSound {
                SoundName = SoundNames.Thief.ToString()
            });
            MoveGem(_visualBoardGems[p2[0], p2[1]], deltaMove * -1, ButterFlySpeed, Ease.Linear, false, true, isHorizontalMove);
            var ec = new EcMasterAudioSound {
                SoundName = CorrectSwapSound.ToString()
            };
            gem1.JoinEcAction(ec);
        }

        /// <summary>
        /// Returns the view that stood at the target cell before it is overwritten. Moves of at
        /// most one cell on each axis, diagonals included, animate directly and write their step
        /// into d. Longer moves go through AddAutoMoveTp, which reads d as the caller passes it.
        /// </summary>
        public GemMono AddAutoMove(Gem[,] gboard, int fromX, int fromY, int toX, int toY, GemMono g1, Gem logicGem, ref Vector2 d) {
            var gem2 = _visualBoardGems[toX, toY];
            if (Mathf.Abs(fromX - toX) <= 1 && Mathf.Abs(fromY - toY) <= 1) {
                AutoMoveBase(fromX, fromY, toX, toY, g1, logicGem, ref d);
            } else {
                AddAutoMoveTp(gboard, fromX, fromY, toX, toY, g1, logicGem, d);

            }
            return gem2;
        }

        /// <summary>
        /// The step is written back through ref so the caller keeps the last one-cell direction.
        /// The target cell takes g1 with logicGem before the move is queued; the source cell is not
        /// cleared here.
        /// </summary>
        private void AutoMoveBase(int fromX, int fromY, int toX, int toY, GemMono g1, Gem logicGem, ref Vector2 delta) {
            delta = GetDeltaMoveDirectOne(toX, toY, fromX, fromY);
            var isHorizontalMove = Math.Abs(delta.y) < 0.01f;
            if (Math.Abs(delta.x) < 0.01f) {
                isHorizontalMove = false;
            }
            _visualBoardGems[toX, toY] = g1;
            _visualBoardGems[toX, toY].LogicGem = logicGem;
            _visualBoardGems[toX, toY].SetName();
            MoveGem(g1, delta, AutoMoveSpeed, Ease.Linear, false, false, isHorizontalMove, true);
            g1.JoinEcAction(new EcMasterAudioSound {
                SoundName = SoundNames.Thief.ToString()
            });
        }

        /// <summary>
        /// Places the gem one step short of the target instantly, then slides it the last step in
        /// direction d over AutoMoveSpeed. For example, a full delta of (5, 0) with d = (1, 0)
        /// becomes an instant jump of 4 and a timed slide of 1.
        /// </summary>
        private void AddAutoMoveTp(Gem[,] gboard, int fromX, int fromY, int toX, int toY, GemMono g1, Gem logicGem, Vector2 d) {
            var delta = GetDeltaMoveDirectFull(toX, toY, fromX, fromY);
            var deltaDL = d;
            Debug.Log(d);
            if (d == new Vector2(1, 0)) {
                delta.x--;
            }
            if (d == new Vector2(0, -1)) {
                delta.y++;
            }
            if (d == new Vector2(-1, 0)) {
                delta.x++;
            }
            if (d == new Vector2(0, 1)) {
                delta.y--;
            }
            MoveGem(g1, delta, 0, Ease.Linear);
            MoveGem(g1, deltaDL, AutoMoveSpeed, Ease.Linear);

            _visualBoardGems[toX, toY] = g1;
            _visualBoardGems[toX, toY].LogicGem = logicGem;
            _visualBoardGems[toX, toY].SetName();
            g1.JoinEcAction(new EcMasterAudioSound {
                SoundName = SoundNames.Thief.ToString()
            });
        }

        /// <summary>
        /// Only the leading run of moves whose score is not below the first move's score is
        /// considered, and one of them is picked at random. Scores [50, 50, 30] stop the scan at i
        /// = 2, so index 0 or 1 is picked. An empty list shows nothing.
        /// </summary>
        public void ShowOneOfMove(List<MatchPoint> allMoves) {
            if (allMoves.Count == 0) {
                return;
            }
            var maxScore = allMoves[0].Score;
            int i = 1;
            for (; i < allMoves.Count; i++) {
                if (allMoves[i].Score < maxScore) {
                    break;
                }
            }
            MatchPoint m = allMoves[Random.Range(0, i)];
            // Each gem's hint tween gets the other gem as its partner, with true marking the first
            // gem.
            _visualBoardGems[m.Gem1[0], m.Gem1[1]].RunHelperTween(true, _visualBoardGems[m.Gem2[0], m.Gem2[1]]);
            _visualBoardGems[m.Gem2[0], m.Gem2[1]].RunHelperTween(false, _visualBoardGems[m.Gem1[0], m.Gem1[1]]);
        }

        public void ShowAIHelp(MatchPoint m) {
            _visualBoardGems[m.Gem1[0], m.Gem1[1]].RunAiHelperTween();
            _visualBoardGems[m.Gem2[0], m.Gem2[1]].RunAiHelperTween();
        }

        public void ShowLastMoveOnSession(MatchPoint m) {
            _visualBoardGems[m.Gem1[0], m.Gem1[1]].RunLastMoveTween();
            _visualBoardGems[m.Gem2[0], m.Gem2[1]].RunLastMoveTween();
        }

        public TileMono GetTile(Tile t) {
            return _visualBoardTiles[t.X, t.Y];
        }

        /// <summary>
        /// Turns one logic gem's destruction into queued animations. A positive DestroyTime first
        /// adds a pause of one tenth of that value, then resets it to zero so the pause is added
        /// only once. Gems on ice only crack the ice and return. Gems whose cell is not emptied (Nothing)
        /// are treated as becoming a special piece.
        /// </summary>
        public void DestroyGem(Gem gem, Tile tile) {
            // The pause is added only once per gem because DestroyTime is reset after use. A
            // DestroyTime of 2, for example, puts a 0.2 s pause before the destroy chain.
            if (gem.DestroyTime > 0) {
                _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcPause {
                    PauseTime = gem.DestroyTime / 10
                });
                gem.DestroyTime = 0;
            }
            // A gem on ice only breaks the ice. No destroy chain, sound or score is queued for the
            // gem itself.
            if (BoardMathController.CheckGemOnIce(tile, gem, true)) {
                DestroyIce(gem, tile);
                return;
            }

            // Nothing means the cell is emptied, and TypeOnDestroy then chooses the blast. When
            // the connected gem is also a special gem, the pair produces one combined effect
            // centred on fst, the finger-first gem. Both gems are flagged
            // SpecialSwapCalculated_visual so the partner's own call does not repeat the effect.
            if (gem.GType == GemTypes.Nothing) {
                switch (gem.TypeOnDestroy) {
                    case GemTypes.Col:
                        if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Col && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            // Equal Y means the two gems share a column; that pair draws a row and
                            // a column through fst. Any other pair draws two columns.
                            if (gem.Y == gem.ConnectionGem.Y) {
                                DestroyRowGem(fst);
                                DestroyColGem(fst);
                            } else {
                                DestroyColGem(fst);
                                DestroyColGem(fst.ConnectionGem);
                            }
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        } else if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Row && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            DestroyRowGem(fst);
                            DestroyColGem(fst);
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        }
                        // Fallback single blast. It runs only if this gem is unflagged and the
                        // connected gem is either absent or also unflagged.
                        if (!gem.SpecialSwapCalculated_visual) {
                            if ((gem.ConnectionGem != null && !gem.ConnectionGem.SpecialSwapCalculated_visual) || gem.ConnectionGem == null)
                                DestroyColGem(gem);
                        }
                        break;
                    case GemTypes.Row:
                        if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Row && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;

                            // Equal X means the two gems share a row; then a row and a column are
                            // drawn through fst. Otherwise two rows are drawn.
                            if (gem.X == gem.ConnectionGem.X) {
                                DestroyRowGem(fst);
                                DestroyColGem(fst);
                            } else {
                                DestroyRowGem(fst);
                                DestroyRowGem(fst.ConnectionGem);
                            }
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        } else if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Col && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            DestroyRowGem(fst);
                            DestroyColGem(fst);
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        }
                        if (!gem.SpecialSwapCalculated_visual) {
                            if ((gem.ConnectionGem != null && !gem.ConnectionGem.SpecialSwapCalculated_visual) || gem.ConnectionGem == null)
                                DestroyRowGem(gem);
                        }
                        break;
                    case GemTypes.Diag:
                        // When a diagonal gem pairs with a line gem, the line part is only a
                        // visual effect with no score or sound. The diagonal destroy then runs at
                        // fst's cell, using whichever logic gem that cell's view holds now.
                        if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Col && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            DestroyColGem_visual(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y)).LogicGem);
                            DestroyDiagGem(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y)).LogicGem);
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        } else if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Row && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            DestroyRowGem_visual(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y)).LogicGem);
                            DestroyDiagGem(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y)).LogicGem);
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        }
                        if (!gem.SpecialSwapCalculated_visual) {
                            if ((gem.ConnectionGem != null && !gem.ConnectionGem.SpecialSwapCalculated_visual) || gem.ConnectionGem == null)
                                DestroyDiagGem(gem);
                        }
                        break;
                    case GemTypes.Diamond:
                        // For two diamonds, the flags are set first. Then each orthogonal
                        // neighbour of fst that lies inside the grid gets a diamond destroy, so a
                        // corner cell fires two blasts and an inner cell fires four.
                        if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Diamond && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                            if (fst.Y - 1 >= 0) {
                                DestroyDiamond(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y - 1)).LogicGem);
                            }
                            if (fst.Y + 1 < _visualBoardGems.GetLength(1)) {
                                DestroyDiamond(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y + 1)).LogicGem);
                            }
                            if (fst.X - 1 >= 0) {
                                DestroyDiamond(GetGemByCoords(new CoordinatsPair(fst.X - 1, fst.Y)).LogicGem);
                            }
                            if (fst.X + 1 < _visualBoardGems.GetLength(0)) {
                                DestroyDiamond(GetGemByCoords(new CoordinatsPair(fst.X + 1, fst.Y)).LogicGem);
                            }
                        } else if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Row && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;

                            DestroyRowGem(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y)).LogicGem);
                            if (fst.X + 1 < _visualBoardGems.GetLength(0)) {
                                DestroyRowGem_visual(GetGemByCoords(new CoordinatsPair(fst.X + 1, fst.Y)).LogicGem);
                            }
                            if (fst.X - 1 >= 0) {
                                DestroyRowGem_visual(GetGemByCoords(new CoordinatsPair(fst.X - 1, fst.Y)).LogicGem);
                            }
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        } else if (gem.ConnectionGem != null && gem.ConnectionGem.VisualGType == GemTypes.Col && !gem.SpecialSwapCalculated_visual) {
                            var fst = gem.IsFingerFirst ? gem.ConnectionGem : gem;
                            DestroyColGem(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y)).LogicGem);
                            if (fst.Y + 1 < _visualBoardGems.GetLength(1)) {
                                DestroyColGem_visual(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y + 1)).LogicGem);
                            }
                            if (fst.Y - 1 >= 0) {
                                DestroyColGem_visual(GetGemByCoords(new CoordinatsPair(fst.X, fst.Y - 1)).LogicGem);
                            }
                            gem.ConnectionGem.SpecialSwapCalculated_visual = true;
                            gem.SpecialSwapCalculated_visual = true;
                        }
                        if (!gem.SpecialSwapCalculated_visual) {
                            if ((gem.ConnectionGem != null && !gem.ConnectionGem.SpecialSwapCalculated_visual) || gem.ConnectionGem == null)
                                DestroyDiamond(gem);
                        }
                        break;
                    // Both types share the short cross that reaches one tile in each direction.
                    case GemTypes.Cross3:
                    case GemTypes.pumpkin:
                        DestroyRowCross3(gem);
                        break;
                    default:
                        DestroyBaseGem(gem);
                        break;
                }
            } else {
                // A gem whose type is not Nothing stays on the board, so its old view is swapped
                // for its new view name with the special-gem animation.
                CreateSpecialGem(gem, gem.GetViewName());
            }
        }

        /// <summary>
        /// Builds the destroy chain, a line sound and four diagonal rays. Each ray runs to the
        /// border along its diagonal, so its length is the smaller of the two axis distances. On a
        /// 9 x 9 board, a gem at X 2, Y 6 gets d1 = min(6, 6) = 6 to the lower left, d2 = min(2, 2)
        /// = 2 to the upper right, d3 = min(6, 2) = 2 to the lower right and d4 = min(2, 6) = 2 to
        /// the upper left.
        /// </summary>
        private void DestroyDiagGem(Gem gem) {
            TryAnimateMulticolor(gem, gem.NameByType(gem.GColor, gem.GType));
            var ec = BaseDestoyEcChain(gem, DestroyDiagSound, DestroyTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemDestroyLine.ToString()
            });
            int d1 = Mathf.Min(Mathf.Abs(_visualBoardGems.GetLength(0) - 1 - gem.X), Mathf.Abs(-gem.Y));
            int d2 = Mathf.Min(Mathf.Abs(-gem.X), Mathf.Abs(_visualBoardGems.GetLength(1) - 1 - gem.Y));
            int d3 = Mathf.Min(Mathf.Abs(_visualBoardGems.GetLength(0) - 1 - gem.X), Mathf.Abs(_visualBoardGems.GetLength(1) - 1 - gem.Y));
            int d4 = Mathf.Min(Mathf.Abs(-gem.X), Mathf.Abs(-gem.Y));

            ec.AddNextElem(new EcActionParticleLine {
                EndLt = new Vector3(-d4 * TileSize, d4 * TileSize, 0),
                EndLb = new Vector3(-d1 * TileSize, -d1 * TileSize, 0),
                EndRt = new Vector3(d2 * TileSize, d2 * TileSize, 0),
                EndRb = new Vector3(d3 * TileSize, -d3 * TileSize, 0),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects
            });
            // The chain is queued before the sprite renamer, so the new view name appears only
            // after the effects have run.
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);

            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Draws the same four rays as DestroyDiagGem without the destroy chain. No sound, score,
        /// shrink or recipe flight is queued.
        /// </summary>
        private void DestroyDiagGem_visual(Gem gem) {
            int d1 = Mathf.Min(Mathf.Abs(_visualBoardGems.GetLength(0) - 1 - gem.X), Mathf.Abs(-gem.Y));
            int d2 = Mathf.Min(Mathf.Abs(-gem.X), Mathf.Abs(_visualBoardGems.GetLength(1) - 1 - gem.Y));
            int d3 = Mathf.Min(Mathf.Abs(_visualBoardGems.GetLength(0) - 1 - gem.X), Mathf.Abs(_visualBoardGems.GetLength(1) - 1 - gem.Y));
            int d4 = Mathf.Min(Mathf.Abs(-gem.X), Mathf.Abs(-gem.Y));
            var ec = CreateEcChain(new EcActionParticleLine {
                EndLt = new Vector3(-d4 * TileSize, d4 * TileSize, 0),
                EndLb = new Vector3(-d1 * TileSize, -d1 * TileSize, 0),
                EndRt = new Vector3(d2 * TileSize, d2 * TileSize, 0),
                EndRb = new Vector3(d3 * TileSize, -d3 * TileSize, 0),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects

            });

            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });

        }
        /// <summary>
        /// Diamond blast: the destroy chain with the row-destroy sound plus a bomb sound, then the
        /// view is renamed. No line particles are drawn.
        /// </summary>
        private void DestroyDiamond(Gem gem) {
            var ec = BaseDestoyEcChain(gem, DestroyRowSound, DestroyTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemDestroyBomb.ToString()
            });
            TryAnimateMulticolor(gem);
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);

            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Draws a horizontal line from the gem to both board edges: the left ray is Y tiles long
        /// and the right ray is (columns - 1 - Y) tiles. With nine columns, TileSize 120 and Y 2,
        /// the ends are at -240 and 720 pixels.
        /// </summary>
        private void DestroyRowGem(Gem gem) {
            TryAnimateMulticolor(gem, gem.NameByType(gem.GColor, gem.TypeOnDestroy));
            var ec = BaseDestoyEcChain(gem, DestroyRowSound, DestroyTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemDestroyLine.ToString()
            });
            ec.AddNextElem(new EcActionParticleLine {
                EndLeft = new Vector3(-gem.Y * TileSize, 0),
                EndRight = new Vector3((_visualBoardGems.GetLength(1) - 1 - gem.Y) * TileSize, 0),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);

            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Visual-only row line, used by the combined effects so that neighbouring rows show a line
        /// without a second destroy chain.
        /// </summary>
        private void DestroyRowGem_visual(Gem gem) {
            var ec = CreateEcChain(new EcActionParticleLine {
                EndLeft = new Vector3(-gem.Y * TileSize, 0),
                EndRight = new Vector3((_visualBoardGems.GetLength(1) - 1 - gem.Y) * TileSize, 0),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Fixed cross of one tile in each direction, whatever the gem's position on the board.
        /// </summary>
        private void DestroyRowCross3(Gem gem) {
            var ec = BaseDestoyEcChain(gem, DestroyRowSound, DestroyTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemDestroyLine.ToString()
            });
            ec.AddNextElem(new EcActionParticleLine {
                EndLeft = new Vector3(-1 * TileSize, 0),
                EndRight = new Vector3(1 * TileSize, 0),
                EndTop = new Vector3(0, 1 * TileSize),
                EndBottom = new Vector3(0, -1 * TileSize),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName(),
            });
        }

        /// <summary>
        /// Breaks the ice on the tile instead of destroying the gem. A temporary Gem typed Ice1 is
        /// offered to the recipe counter. If it is counted, a recipe flight is added and the tile's
        /// layer 3 sprite is swapped alongside it. Otherwise layer 3 shrinks to zero over half of
        /// TimeHunnyDestroy, is renamed and grows back.
        /// </summary>
        private void DestroyIce(Gem gem, Tile tile) {
            var iceGem = new Gem {TypeOnDestroy = GemTypes.Ice1};
            var tm = GetTile(tile);
            var ec = CreateEcChain(new EcActionParticleBase {
                Pool = PoolNames.Effects,
                ParticleEffect = SimpleDestroyEffect
            });
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.IceSound.ToString()
            });
            ec.AddNextElem(new EcTileAnimationRun {
                Target = tm
            });
            ec.AddNextElem(new EcActionParticleBase {
                ParticleEffect = IceTileEffect,
                Pool = PoolNames.Effects,
            });
            string s;
            if (GameLoader.Instance.CurGC.RegisterGemForRecipe(iceGem, out s)) {
                ec.AddNextElem(new EcRecipetFly {
                    SpriteName = s,
                    ParticleEffect = FlyGemEffect,
                    Player = GameLoader.Instance.CurGC.CurPlayer
                });
                tm.JoinEcAction(new EcSpriteRenamerTile {
                    NewSpriteName = tile.GetViewNameLayer3(),
                    Layer = 3
                });
            } else {
                tm.AddEcAction(new EcActionTweenMoverTile {
                    TweenChangeScale = Vector3.zero,
                    TweenDuration = TimeHunnyDestroy / 2,
                    Layer = 3
                });

                tm.AddEcAction(new EcSpriteRenamerTile {
                    NewSpriteName = tile.GetViewNameLayer3(),
                    Layer = 3
                });
                tm.JoinEcAction(new EcActionTweenMoverTile() {
                    TweenChangeScale = Vector3.one,
                    TweenDuration = TimeHunnyDestroy / 2,
                    Layer = 3
                });
            }
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
        }

        /// <summary>
        /// Draws a vertical line to both edges: X tiles upward and (rows - 1 - X) tiles downward.
        /// With nine rows, TileSize 120 and X 2, that is 240 pixels up and 720 down.
        /// </summary>
        private void DestroyColGem(Gem gem) {
            TryAnimateMulticolor(gem, gem.NameByType(gem.GColor, gem.TypeOnDestroy));
            var ec = BaseDestoyEcChain(gem, DestroyColSound, DestroyTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemDestroyLine.ToString()
            });
            ec.AddNextElem(new EcActionParticleLine {
                EndTop = new Vector3(0, gem.X * TileSize),
                EndBottom = new Vector3(0, -(_visualBoardGems.GetLength(0) - 1 - gem.X) * TileSize),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Visual-only column line for the combined effects.
        /// </summary>
        private void DestroyColGem_visual(Gem gem) {
            var ec = CreateEcChain(new EcActionParticleLine {
                EndTop = new Vector3(0, gem.X * TileSize),
                EndBottom = new Vector3(0, -(_visualBoardGems.GetLength(0) - 1 - gem.X) * TileSize),
                ParticleEffect = LineDestroyEffect,
                ColorId = (int)gem.GColor,
                Pool = PoolNames.Effects
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Plain destroy: the base chain with DestroySound, then the view is renamed to whatever
        /// the logic gem now shows.
        /// </summary>
        public void DestroyBaseGem(Gem gem) {
            TryAnimateMulticolor(gem);
            var ec = BaseDestoyEcChain(gem, DestroySound, DestroyTime);
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
        }

        /// <summary>
        /// Plays the effect and the creation sound, then updates the gem's turn-counter display to
        /// its Timer.
        /// </summary>
        public void LiveTurnsGem(Gem gem) {
            var ec = CreateEcChain(new EcActionParticleBase() {
                Pool = PoolNames.Effects,
                ParticleEffect = SimpleDestroyEffect
            });
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemNewCreate.ToString()
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcTimerBombTurns {
                NewTurns = gem.Timer
            });

        }

        /// <summary>
        /// Uses the destroy chain timed by CreateSpecialGemTime, so the old view shrinks away. It
        /// then renames the view to sname and, joined to that rename, sets the timer and scales the
        /// view back to full size over 0.5 s.
        /// </summary>
        public void CreateSpecialGem(Gem gem, string sname) {
            var ec = BaseDestoyEcChain(gem, CreateSpecialGemSound, CreateSpecialGemTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemNewCreate.ToString()
            });
            TryAnimateMulticolor(gem);
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);

            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = sname
            });
            _visualBoardGems[gem.X, gem.Y].JoinEcAction(new EcTimerBombTurns {
                NewTurns = gem.Timer
            });

            _visualBoardGems[gem.X, gem.Y].JoinEcAction(new EcActionTweenMover {
                TweenChangeScale = Vector3.one,
                TweenDuration = 0.5f
            });
        }

        /// <summary>
        /// The wolf appears on tile layer 3: that layer is set to zero scale instantly, given the
        /// wolf's sprite, then grown to full size over TimeWolfSpawn. The gem's own chain carries
        /// only the sound and the tile-animation trigger.
        /// </summary>
        public void WolfCreate(Gem g, Tile t) {
            var tm = GetTile(t);
            var ec = CreateEcChain(new EcMasterAudioSound {
                SoundName = CreateSpecialGemSound.ToString()
            });
            ec.AddNextElem(new EcTileAnimationRun {
                Target = tm
            });
            tm.AddEcAction(new EcActionTweenMoverTile {
                TweenChangeScale = Vector3.zero,
                TweenDuration = 0,
                Layer = 3
            });

            tm.AddEcAction(new EcSpriteRenamerTile {
                NewSpriteName = g.GetViewName(),
                Layer = 3
            });
            tm.AddEcAction(new EcActionTweenMoverTile() {
                TweenChangeScale = Vector3.one,
                TweenDuration = TimeWolfSpawn,
                Layer = 3
            });
            _visualBoardGems[g.X, g.Y].AddChainToQueue(ec);
        }
        /// <summary>
        /// Shrinks tile layer 3 over TimeWolfHide, then switches it back to the tile's own layer 3
        /// sprite.
        /// </summary>
        public void WolfHide(Gem g, Tile t) {
            var tm = GetTile(t);
            var ec = CreateEcChain(new EcMasterAudioSound {
                SoundName = CreateSpecialGemSound.ToString()
            });
            ec.AddNextElem(new EcTileAnimationRun {
                Target = tm
            });
            tm.AddEcAction(new EcActionTweenMoverTile {
                TweenChangeScale = Vector3.zero,
                TweenDuration = TimeWolfHide,
                Layer = 3
            });
            tm.AddEcAction(new EcSpriteRenamerTile {
                NewSpriteName = t.GetViewNameLayer3(),
                Layer = 3
            });
            _visualBoardGems[g.X, g.Y].AddChainToQueue(ec);
        }



        /// <summary>
        /// Changes colour without removing the gem: effect and sound, a shrink to zero, then a
        /// rename to sname and a grow back over 0.5 s.
        /// </summary>
        public void ChangeColor(Gem gem, string sname) {
            var ec = CreateEcChain(new EcActionParticleBase {
                Pool = PoolNames.Effects,
                ParticleEffect = SimpleDestroyEffect
            });
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = CreateSpecialGemSound.ToString()
            });
            ec.AddNextElem(new EcActionTweenMover {
                TweenChangeScale = Vector3.zero,
                TweenDuration = CreateSpecialGemTime,
                mustBeDroppedDown = true
            });
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemNewCreate.ToString()
            });

            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);

            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = sname
            });
            _visualBoardGems[gem.X, gem.Y].JoinEcAction(new EcActionTweenMover {
                TweenChangeScale = Vector3.one,
                TweenDuration = 0.5f
            });

        }

        /// <summary>
        /// Works like CreateSpecialGem but with the thief sound. The turn counter is reset only
        /// when resetTimer is true.
        /// </summary>
        public void CreateThief(Gem gem, string sname, bool resetTimer) {
            var ec = BaseDestoyEcChain(gem, CreateSpecialGemSound, CreateSpecialGemTime);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.Thief.ToString()
            });
            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ec);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = sname
            });
            if (resetTimer) {
                _visualBoardGems[gem.X, gem.Y].JoinEcAction(new EcTimerBombTurns {
                    NewTurns = gem.Timer
                });
            }
            _visualBoardGems[gem.X, gem.Y].JoinEcAction(new EcActionTweenMover {
                TweenChangeScale = Vector3.one,
                TweenDuration = 0.5f
            });

        }

        private Vector2 GetDeltaMoveDirectOne(Gem toGem, Gem fromGem) {
            return GetDeltaMoveDirectOne(toGem.X, toGem.Y, fromGem.X, fromGem.Y);
        }

        /// <summary>
        /// Clamps each axis to -1..1 and returns the result in screen terms: the Y difference
        /// becomes x, and the X difference is negated into y because X grows downward. From (2, 5)
        /// to (3, 5) gives (0, -1), one tile down; from (2, 5) to (2, 9) gives (1, 0).
        /// </summary>
        private Vector2 GetDeltaMoveDirectOne(int toGemX, int toGemY, int fromGemX, int fromGemY) {
            int dx = toGemX - fromGemX;
            if (dx > 1) {
                dx = 1;
            }
            if (dx < -1) {
                dx = -1;
            }

            int dy = toGemY - fromGemY;
            if (dy > 1) {
                dy = 1;
            }
            if (dy < -1) {
                dy = -1;
            }
            return new Vector2(dy, dx * -1);
        }

        /// <summary>
        /// Returns the full difference in screen terms, with each nonzero axis shortened toward
        /// zero by moveHas. From X 1 to X 5 with moveHas 2, dx is 2 and the result is (0, -2).
        /// </summary>
        private Vector2 GetDeltaMoveDirectFull(int toGemX, int toGemY, int fromGemX, int fromGemY, int moveHas = 0) {
            var dx = toGemX - fromGemX;
            if (dx > 0) {
                dx -= moveHas;
            }
            if (dx < 0) {
                dx += moveHas;
            }
            var dy = toGemY - fromGemY;
            if (dy > 0) {
                dy -= moveHas;
            }
            if (dy < 0) {
                dy += moveHas;
            }
            return new Vector2(dy, dx * -1);
        }

        private Vector2 GetDeltaMoveDirectFull(Gem toGem, Gem fromGem, int moveHas = 0) {
            return GetDeltaMoveDirectFull(toGem.X, toGem.Y, fromGem.X, fromGem.Y, moveHas);
        }

        /// <summary>
        /// The falling view steps one tile over _durFallOneTile, while the view at the target cell
        /// moves the opposite way instantly. Swap then exchanges the two views and their logic gems
        /// in the grid.
        /// </summary>
        public void MoveGemInSimpleFall(Gem toGem, Gem fromGem) {
            var delta = GetDeltaMoveDirectOne(toGem, fromGem);
            MoveGem(_visualBoardGems[fromGem.X, fromGem.Y], delta, _durFallOneTile, Ease.Linear, false, false, false, true);
            var delta2 = delta * -1;
            MoveGem(_visualBoardGems[toGem.X, toGem.Y], delta2, 0, Ease.Linear);
            Swap(toGem, fromGem);
        }

        /// <summary>
        /// Splits the fall into three parts: a half-duration step, an instant jump of the distance
        /// less two tiles, and another half-duration step. Only the leaving and arriving steps are
        /// seen. From X 1 to X 5 this gives -1, then -2, then -1, four tiles in total. The target
        /// view jumps the full distance back before Swap.
        /// </summary>
        public void MoveGemInNoneFall(Gem toGem, Gem fromGem) {
            var delta = GetDeltaMoveDirectOne(toGem, fromGem);
            var f = _visualBoardGems[fromGem.X, fromGem.Y];
            MoveGem(f, delta, _durFallOneTile / 2, Ease.Linear);
            var deltaFull = GetDeltaMoveDirectFull(toGem, fromGem, 2);
            MoveGem(f, deltaFull, 0, Ease.Linear);
            MoveGem(f, delta, _durFallOneTile / 2, Ease.Linear);
            var deltaFull2 = GetDeltaMoveDirectFull(fromGem, toGem);
            MoveGem(_visualBoardGems[toGem.X, toGem.Y], deltaFull2, 0, Ease.Linear);
            Swap(toGem, fromGem);
        }

        /// <summary>
        /// Uses the same three-part motion, but both timed steps always go one tile down on screen,
        /// whatever the real direction. The jump is the full delta with two tiles added back to y,
        /// so the total still matches. From X 2 to X 6 this gives -1, -2, -1.
        /// </summary>
        public void MoveGemInTp(Gem toGem, Gem fromGem) {
            var gem = _visualBoardGems[fromGem.X, fromGem.Y];
            MoveGem(gem, new Vector2(0, -1), _durFallOneTile / 2, Ease.Linear);
            var deltaFull = GetDeltaMoveDirectFull(toGem, fromGem);
            deltaFull.y += 2;
            MoveGem(gem, deltaFull, 0, Ease.Linear);
            MoveGem(gem, new Vector2(0, -1), _durFallOneTile / 2, Ease.Linear);
            var deltaFull2 = GetDeltaMoveDirectFull(fromGem, toGem);
            MoveGem(_visualBoardGems[toGem.X, toGem.Y], deltaFull2, 0, Ease.Linear);
            Swap(toGem, fromGem);
        }

        /// <summary>
        /// Converts a tile-unit offset into pixels and appends it as one tween action. The swap and
        /// fall flags pass through to the action unchanged.
        /// </summary>
        private void MoveGem(GemMono gem, Vector2 c, float dur = 1, Ease ease = Ease.Linear, bool isFirstSwap = false, bool isSecondSwap = false, bool isHorizontalSwap = false, bool isFalling = false) {
            var ec = new EcActionTweenMover {
                TweenChangePos = new Vector3(c.x * TileSize, c.y * TileSize, 0),
                isFirstSwap = isFirstSwap,
                isSecondSwap = isSecondSwap,
                isHorizontalSwap = isHorizontalSwap,
                isFalling = isFalling,
                EaseCurve = ease,
                TweenDuration = dur
            };
            gem.AddEcAction(ec);
        }

        /// <summary>
        /// Returns the spawn offset, one tile against gravity. Down gravity spawns above (+TileSize
        /// y), Left spawns to the right, Right spawns to the left, and any other direction spawns
        /// below.
        /// </summary>
        public Vector3 GravityMove(Direct GravityDirection) {

            switch (GravityDirection) {
                case Direct.Left:
                    return new Vector3(TileSize, 0, 0);
                case Direct.Right:
                    return new Vector3(-TileSize, 0, 0);
                case Direct.Down:
                    return new Vector3(0, TileSize, 0);
                default:
                    return new Vector3(0, -TileSize, 0);
            }
        }
        /// <summary>
        /// Jumps the view to the spawn offset instantly at full scale and joins the timer and
        /// sprite updates to that jump. The view then falls back by the same offset over
        /// _durFallOneTile.
        /// </summary>
        public void CreateGemOnTop(Gem gem, Tile t) {
            var delta = GravityMove(t.GravityDirection);
            var e = new EcActionTweenMover {
                TweenChangePos = delta,
                TweenDuration = 0f,
                TweenChangeScale = Vector3.one
            };
            var g = _visualBoardGems[gem.X, gem.Y];
            g.AddEcAction(e);
            g.JoinEcAction(new EcTimerBombTurns { NewTurns = gem.Timer });
            g.JoinEcAction(new EcSpriteRenamer { NewSpriteName = gem.GetViewName() });
            g.AddEcAction(new EcActionTweenMover {
                TweenChangePos = delta * -1,
                TweenDuration = _durFallOneTile,
                isFalling = true
            });

        }

        /// <summary>
        /// Wraps one action in a new chain so that further steps can be appended.
        /// </summary>
        private EcChain CreateEcChain(EcActionBase ecAction) {
            var ec = new EcChain();
            ec.AddNextElem(ecAction);
            return ec;
        }

        /// <summary>
        /// Chooses how the gem leaves the board. If the recipe counter takes it, it vanishes at
        /// once and a flight with the returned sprite name follows. Gems destroyed by a multicolor
        /// play the multicolor shrink, and all others shrink to zero over time.
        /// </summary>
        private void DestroyCheckForRecipe(EcChain ec, Gem gem, float time = 1) {
            string s;
            if (GameLoader.Instance.CurGC.RegisterGemForRecipe(gem, out s)) {

                ec.AddNextElem(new EcActionTweenMover {
                    TweenChangeScale = Vector3.zero,
                    TweenDuration = 0
                });
                ec.AddNextElem(new EcRecipetFly {
                    SpriteName = s,
                    ParticleEffect = FlyGemEffect,
                    Player = GameLoader.Instance.CurGC.CurPlayer
                });
            } else if (gem.InitiatorOfDestroy == GemTypes.MultiColor) {
                ec.AddNextElem(new EcMulticolorAnim {
                    NewSpriteName = "MultiColor",
                    gemType = gem.GType,
                    gemColor = gem.ColorOnDestroy,
                    TweenChangeScale = Vector3.zero,
                    TweenDuration = time,
                    mustBeDroppedDown = true
                });
            } else {
                ec.AddNextElem(new EcActionTweenMover {
                    TweenChangeScale = Vector3.zero,
                    TweenDuration = time,
                    mustBeDroppedDown = true
                });
            }

        }

        /// <summary>
        /// Reads the logic tile under the gem. A food tile gets a tile animation, and its layer 3
        /// sprite is set to its layer 2 view name.
        /// </summary>
        private void DestroyOnWolf(EcChain ec, Gem gem) {
            var tl = GameLoader.Instance.CurGC.CurTiles[gem.X, gem.Y];
            if (tl.Food) {
                var tm = GetTile(tl);
                ec.AddNextElem(new EcTileAnimationRun {
                    Target = tm
                });
                tm.JoinEcAction(new EcSpriteRenamerTile {
                    NewSpriteName = tl.GetViewNameLayer2(),
                    Layer = 3
                });
            }
        }
        /// <summary>
        /// Acts only when the controller reports a honey tile for this gem. A Cookie1 tile uses the
        /// chocolate effect and any other tile uses the cookie effect. A temporary Hunny gem is
        /// offered to the recipe counter. If it is counted, a flight is added and the tile sprite
        /// is swapped alongside it; otherwise the tile shrinks over TimeHunnyDestroy, is renamed
        /// and grows back over half that time.
        /// </summary>
        private void DestroyCheckForHunny(EcChain ec, Gem gem) {
            Tile t;
            if (GameLoader.Instance.CurGC.CheckGemHunny(gem, out t)) {
                var tm = GetTile(t);
                var tempGem = new Gem {TypeOnDestroy = GemTypes.Hunny};
                ec.AddNextElem(new EcTileAnimationRun {
                    Target = tm,
                });
                ec.AddNextElem(new EcActionParticleBase {
                    ParticleEffect = (tm.LogicTile.TileType == TileTypes.Cookie1) ? ChocolateTileEffect : CookieTileEffect,
                    Pool = PoolNames.Effects
                });
                ec.AddNextElem(new EcMasterAudioSound {
                    SoundName = SoundNames.Crack_4.ToString()
                });
                string s;
                if (GameLoader.Instance.CurGC.RegisterGemForRecipe(tempGem, out s)) {
                    ec.AddNextElem(new EcRecipetFly {
                        SpriteName = s,
                        ParticleEffect = FlyGemEffect,
                        Player = GameLoader.Instance.CurGC.CurPlayer
                    });
                    tm.JoinEcAction(new EcSpriteRenamerTile { NewSpriteName = t.GetViewNameLayer2() });
                } else {
                    tm.AddEcAction(new EcActionTweenMoverTile {
                        TweenChangeScale = Vector3.zero,
                        TweenDuration = TimeHunnyDestroy
                    });

                    tm.AddEcAction(new EcSpriteRenamerTile { NewSpriteName = t.GetViewNameLayer2() });
                    tm.JoinEcAction(new EcActionTweenMoverTile() {
                        TweenChangeScale = Vector3.one,
                        TweenDuration = TimeHunnyDestroy / 2
                    });
                }
            }
        }

        /// <summary>
        /// Builds the shared destroy chain in a fixed order: particle burst, recipe flight or
        /// shrink, the given sound, a score popup only for positive scores, then the honey and food
        /// tile reactions. The time argument sets the shrink length.
        /// </summary>
        private EcChain BaseDestoyEcChain(Gem gem, SoundNames sound, float time = 1) {
            var ec = CreateEcChain(new EcActionParticleBase {
                Pool = PoolNames.Effects,
                ParticleEffect = SimpleDestroyEffect
            });
            DestroyCheckForRecipe(ec, gem, time);
            ec.AddNextElem(new EcMasterAudioSound {
                SoundName = sound.ToString()
            });
            if (gem.ScoreForDestoy > 0) {
                ec.AddNextElem(new EcScore {
                    ColorId = (int)gem.GColor,
                    Score = (int)gem.ScoreForDestoy,
                    ParticleEffect = ScoreEffect
                });
            }
            DestroyCheckForHunny(ec, gem);
            DestroyOnWolf(ec, gem);
            return ec;
        }

        /// <summary>
        /// Win gems are staggered: with the defaults, a gem with index 3 waits 2.0 + 3 × 0.2 = 2.6
        /// s. It then flies to the turns label, is renamed, shows its score and pauses for
        /// TimeWaitWinAfter.
        /// </summary>
        public void CreateWinGem(Gem gem, int index) {
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcPause {
                PauseTime = TimeWaitWinBefore + TimeBetweenWinGems * index
            });
            var ecChain = new EcChain();

            ecChain.AddNextElem(new EcWinFly {
                ParticleEffect = ParticleWinFly,
                ParticleEffectBoom = ParticleWinboom,
                TurnsTransform = _turnsLabel
            });
            ecChain.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemNewCreate.ToString()
            });

            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ecChain);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcScore {
                ColorId = (int)gem.GColor,
                Score = gem.ScoreForDestoy,
                ParticleEffect = ScoreEffect
            });
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcPause {
                PauseTime = TimeWaitWinAfter
            });
        }

        /// <summary>
        /// Win-sequence timings in seconds, used by CreateWinGem and CreateHalloweenGem.
        /// </summary>
        public float TimeBetweenWinGems = 0.2f;
        public float TimeWaitWinBefore = 2.0f;
        public float TimeWaitWinAfter = 0.5f;

        /// <summary>
        /// Opens the pre-win window, then uses a coroutine to report AnimationDone after
        /// TimeForEffectCompliteLevel seconds, bypassing the animation stack counter.
        /// </summary>
        public void PreWinEffect() {
            WindowManager.instance.OpenWindow(WindowNames.PreWin);
            StartCoroutine(PreWinEffectWait());
        }

        IEnumerator PreWinEffectWait() {
            yield return new WaitForSeconds(TimeForEffectCompliteLevel);
            GameLoader.Instance.CurGC.AnimationDone();
        }

        public float TimeForEffectCompliteLevel;

        public Transform ParticleElectroExplozion;

        public Transform ParticleWinFly;
        public Transform MulticolorEffectRays;
        public Transform MulticolorEffectRaysLongLife;
        #region Assortment pumpkin               
        public Transform ParticlePumkinBolt;
        public Transform ParticlePumkinBoom;
        public Transform ParticlePumkinHit;
        public Transform ParticleWinboom;
        /// <summary>
        /// Target of the win flights, taken from the main game window in Init.
        /// </summary>
        private Transform _turnsLabel;
        public UISprite Pumpkin;

        /// <summary>
        /// Staggered like CreateWinGem but without TimeWaitWinBefore. The pumpkin alpha tween
        /// starts as soon as this method is called, not when the queue plays: it fades toward 0.6
        /// over one second and yoyos for four loops.
        /// </summary>
        public void CreateHalloweenGem(Gem gem, int index) {
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcPause {
                PauseTime = TimeBetweenWinGems * index
            });

            var ecChain = new EcChain();
            ecChain.AddNextElem(new EcPumkinFly {
                ParticleEffect = ParticlePumkinBolt,
                TurnsTransform = Pumpkin.transform,
                SpriteNameBefore = gem.GetViewName(),
                FlyEffectTransform = GetDixieEffectByType(GetDixieType()),
                curDixieType = GetDixieType()
            });
            ecChain.AddNextElem(new EcMasterAudioSound {
                SoundName = SoundNames.GemNewCreate.ToString()
            });
            ecChain.AddNextElem(new EcMasterAudioSound { SoundName = SoundNames.TikvaHelp.ToString() });

            _visualBoardGems[gem.X, gem.Y].AddChainToQueue(ecChain);
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcSpriteRenamer {
                NewSpriteName = gem.GetViewName()
            });
            _visualBoardGems[gem.X, gem.Y].JoinEcAction(new EcMasterAudioSound { SoundName = SoundNames.PumpkinBoom.ToString() });
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcScore {
                ColorId = (int)gem.GColor,
                Score = gem.ScoreForDestoy,
                ParticleEffect = ScoreEffect
            });
            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcActionParticleBase {
                Pool = PoolNames.Effects,
                ParticleEffect = ParticlePumkinBoom
            });

            DOTween.To(() => Pumpkin.alpha, x => Pumpkin.alpha = x, 0.6f, 1).SetLoops(4, LoopType.Yoyo).Play();

            _visualBoardGems[gem.X, gem.Y].AddEcAction(new EcPause {
                PauseTime = TimeWaitWinAfter
            });
        }

        public Transform PumpkinFlyFrom;

        /// <summary>
        /// Must be run as a coroutine. It waits 0.3 s per unit of t, so callers passing 1, 2 and 3
        /// fly at 0.3, 0.6 and 0.9 s. It spawns a pooled particle under from, sets a random world x
        /// between -0.8 and 0.8, slerps it to the target and passes t to onComplite. If the spawned
        /// object has no ParticlesFromPool, it logs and ends without calling back.
        /// </summary>
        public IEnumerator AddTurnsAnimation(Transform from, Transform to, int t, Action<int> onComplite) {
            yield return new WaitForSeconds(0.3f * t);

            var pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(ParticleWinFly).GetComponent<ParticlesFromPool>();
            if (pfp == null) {
                Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                yield break;
            }

            TormenexStatic.SetToParent(pfp.gameObject, from);
            pfp.gameObject.transform.position = new Vector3(Random.Range(-0.8f, 0.8f), pfp.gameObject.transform.position.y, 0);
            pfp.Play();
            DOSlerpPosition_World(pfp.transform, to.position, 0.7f, () => {
                onComplite(t);
            });
        }

        /// <summary>
        /// Maps each sticker type to a prefab slot from 0 to 7, and any other value falls back to
        /// slot 0. The array therefore needs at least eight entries.
        /// </summary>
        public Transform GetDixieEffectByType(StickerType value) {
            switch (value) {
                default: return DixiesTypesPrefabs[0];
                case StickerType.baklajan: return DixiesTypesPrefabs[0];
                case StickerType.chernika: return DixiesTypesPrefabs[1];
                case StickerType.grusha: return DixiesTypesPrefabs[2];
                case StickerType.kiwi: return DixiesTypesPrefabs[3];
                case StickerType.klubnika: return DixiesTypesPrefabs[4];
                case StickerType.bolgarskiiperec: return DixiesTypesPrefabs[5];
                case StickerType.vishnya: return DixiesTypesPrefabs[6];
                case StickerType.yabloko: return DixiesTypesPrefabs[7];
            }
        }
        /// <summary>
        /// Uses the same slot mapping, but into the explosion prefabs.
        /// </summary>
        public Transform GetDixieBoomEffectByType(StickerType value) {
            switch (value) {
                default: return DixiesBoomTypesPrefabs[0];
                case StickerType.baklajan: return DixiesBoomTypesPrefabs[0];
                case StickerType.chernika: return DixiesBoomTypesPrefabs[1];
                case StickerType.grusha: return DixiesBoomTypesPrefabs[2];
                case StickerType.kiwi: return DixiesBoomTypesPrefabs[3];
                case StickerType.klubnika: return DixiesBoomTypesPrefabs[4];
                case StickerType.bolgarskiiperec: return DixiesBoomTypesPrefabs[5];
                case StickerType.vishnya: return DixiesBoomTypesPrefabs[6];
                case StickerType.yabloko: return DixiesBoomTypesPrefabs[7];

            }
        }

        public Transform[] DixiesBoomTypesPrefabs;
        public Transform[] DixiesTypesPrefabs;

        public StickerType GetDixieType() {
            Debug.Log("GetPrilipalaGemColor");
            return StickerInfoView.GetActiveStickerType();
        }

        /// <summary>
        /// Runs the slerp as a coroutine on this component, so it stops if this GameObject is
        /// deactivated or destroyed.
        /// </summary>
        public void DOSlerpPosition_World(Transform target, Vector3 TargetPos, float duration, Action callback) {
            StartCoroutine(_DOSlerpPosition_World(target, TargetPos, duration, callback));
        }

        public StickerType tmpPrilipalaType = StickerType.baklajan;
        /// <summary>
        /// Moves in 100 nominal steps of duration / 100 each. Each step adds 0.01 plus a correction
        /// for how late the last wait ended, so slow frames advance further. With a duration of 0.7
        /// the nominal wait is 0.007 s, and a 0.014 s gap adds 0.02. The first pass adds 0 because
        /// no time has elapsed yet. Vector3.Slerp clamps its factor to 1, and once the factor
        /// passes 1 the loop ends and the callback runs.
        /// </summary>
        private IEnumerator _DOSlerpPosition_World(Transform target, Vector3 TargetPos, float duration, Action callback) {
            float maxSteps = 100;
            float stepSize = 1 / maxSteps;
            float durSize = duration / maxSteps;
            float currentstep = 0;
            float targetTime = Time.time;
            float startTime = Time.time;
            Vector3 StartPos = target.position;

            while (currentstep <= 1) {
                //передвигаем в currentstep учитываем время между шагами
                currentstep += stepSize + (Time.time - startTime - durSize) / durSize * stepSize;
                target.position = Vector3.Slerp(StartPos, TargetPos, currentstep);
                startTime = Time.time;
                yield return new WaitForSeconds(durSize);
            }
            yield return new WaitForSeconds(0f);
            callback();
        }

        #endregion

        /// <summary>
        /// Seconds the thief gem takes to reach its exit point in FlyToCharacter.
        /// </summary>
        public float ThiefFlyToCharacter = 1.5f;

        /// <summary>
        /// Spawns one pooled circle effect per ring, with radius 0.05 + 0.075 × (ring - 1); three
        /// rings give 0.05, 0.125 and 0.2. A circleRadius of zero or less spawns nothing. A spawn
        /// without ParticlesFromPool stops the loop and skips the remaining rings.
        /// </summary>
        public void CreateSmartCircleEffect(int circleRadius, Vector3 StartPosition) {
            for (int Counter = 1; Counter <= circleRadius; Counter++) {
                var pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(SmartCircleEffect).GetComponent<ParticlesFromPool>();
                if (pfp == null) {
                    Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                    return;
                }
                // The shape module is a struct, but in Unity setting a property on it writes
                // straight to the particle system, so it needs no reassignment.
                var Shape = pfp.ParticleSystemT.gameObject.GetComponent<ParticleSystem>().shape;
                Shape.radius = 0.05f + 0.075f * (Counter - 1);
                pfp.gameObject.transform.position = StartPosition;
                pfp.gameObject.SetActive(true);
                pfp.Play();
            }
        }
    }
}
