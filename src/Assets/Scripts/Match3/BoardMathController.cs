/*
 * Runs the board rules of a match-3 game on a grid of Gem objects laid over a matching grid of
 * Tile objects. It finds legal swaps, clears matched gems, lets gems fall and spawns new ones, and
 * sets up tile connections before play. A destroy round starts in CycleOfDestroyingGame, which
 * removes one round of matches, settles the destroyed cells and hands control back to the
 * GameController to animate or end the turn. Falling advances one step per call of
 * MoveSetpByStepV6, which passes the gems it filled to the next call through _lastMove. Falls
 * follow the TileConnect links that AutoChainTiles builds, so those links must exist before any
 * fall runs. Most working state lives on the Gem and Tile objects as flags such as MarkAsDestoyed
 * and MarkAsMovedInStack; when GenerateVisual is set each change is mirrored to
 * BoardVisualController, and otherwise results are registered with the GameController directly.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Match3.Admin;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using EcRandomization;
using Source.Scripts.GenerationLogic;

namespace Assets.Scripts.Match3
{
    public class BoardMathController
    {

        /// <summary>
        /// Source of level settings, spawn queues, score values and the GenerateVisual switch that
        /// chooses between the animated path and the pure-math path.
        /// </summary>
        private GameController _gc;
        /// <summary>
        /// Destroy helper built in the constructor around the same GameController; TurnDestroy
        /// sends each matched gem through it.
        /// </summary>
        private BoardDestroy _bd;
        /// <summary>
        /// Counts every gem spawned by this controller during its lifetime; GenerateGem uses it as
        /// an index into the level's scripted first gems, so it must only grow.
        /// </summary>
        private int _countNewGemsCreated;
        /// <summary>
        /// Cells filled during the previous fall step; the next call of MoveSetpByStepV6 first
        /// retries these so a chain of falls continues before the full scan. It is reset to an
        /// empty list once a step moves nothing.
        /// </summary>
        private List<Gem> _lastMove = new List<Gem>();

        /// <summary>
        /// Maps a loop index 0..2 back to a fall type; MoveGemToV6 indexes it with (int)useLr, so
        /// the three FallType values must cast to 0, 1 and 2.
        /// </summary>
        private FallType[] _tm = new FallType[3] { FallType.First, FallType.Second, FallType.Third };

        /// <summary>
        /// Filled from the level's sticking busters on the first HalloweenBase call that finds it
        /// empty, and then reused on later calls; nothing in this class clears it.
        /// </summary>
        private List<GemTypes> HalloweenBusters = new List<GemTypes>();

        private readonly BoardAutoMover _boardAutoMover;

        /// <summary>
        /// Only the GameController is injected; the BoardDestroy helper is created here and shares
        /// it.
        /// </summary>
        public BoardMathController(GameController gc)
        {
            _gc = gc;
            _bd = new BoardDestroy(_gc);
        }

        private static Gem[,] FeelBoard(TileTypes[,] boardTiles)
        {
            var board = new Gem[boardTiles.GetLength(0), boardTiles.GetLength(1)];
            for (int x = 0; x < boardTiles.GetLength(0); x++)
            {
                for (int y = 0; y < boardTiles.GetLength(1); y++)
                {
                    if (boardTiles[x, y] == TileTypes.None)
                        continue;
                    var g = new Gem();
                    board[x, y] = g;
                    throw new ArgumentException("Deprecate generate random gem");
                }
            }
            return board;
        }

        /// <summary>
        /// Runs one round of the destroy cycle and decides whether the round continues. When
        /// something was destroyed, the cells are settled and RunAnimationStep is asked to drive
        /// the next stage; when nothing matched, the turn is handed to AdditionalLogicAfterTurn.
        /// The depth argument is passed through unchanged, so any counting of rounds is up to the
        /// caller.
        /// </summary>
        public void CycleOfDestroyingGame(Gem[,] boardGems, Tile[,] tb, int depth = 0)
        {
            if (OneTurnDestory(boardGems,  depth))
            {
                //Начало отработки падения и спавна
                GemAfterDestroyHandler(boardGems, tb);
                //Запуск всех анимаций сгенерированных в этом круге. После их завершения запуститься дальнейшая работа алгоритма
                _gc.RunAnimationStep();
                // Returning here keeps AdditionalLogicAfterTurn from running in the same round as
                // a destroy.
                return;
            }

            //Ни каких вызовов алгоритма больше не будет, задача GameController перейти на следующий ход.
            _gc.AdditionalLogicAfterTurn();
        }

        /// <summary>
        /// Finds this round's matches and destroys them; false means there is nothing left to
        /// destroy, which ends the cycle.
        /// </summary>
        private bool OneTurnDestory(Gem[,] boardGems,  int depth)
        {
            // A caller-supplied depth of exactly 150 stops the cycle with an error log instead of
            // searching again.
            if (depth == 150)
            {
                Debug.LogError("RECURSION ON DEPTH!!");
                return false;
            }
            var gems = BoardDestroy.TurnFindToDestroyV2(boardGems);
            // A null result is treated the same as an empty one, so both end the cycle.
            if (gems == null || gems.Count == 0) return false;
            TurnDestroy(boardGems, gems);
            return true;
        }




        /// <summary>
        /// Clears ThiefMove on every cell; every cell of the array must hold a Gem, since a null
        /// element would throw inside the loop.
        /// </summary>
        public static void SetButterflyMoveAgain(Gem[,] boardGems)
        {
            foreach (var gem in boardGems)
            {
                gem.ThiefMove = false;
            }
        }

        /// <summary>
        /// Sets ThiefMove on every cell, the mirror of SetButterflyMoveAgain.
        /// </summary>
        public static void SetButterflyNotMoveAgain(Gem[,] boardGems)
        {
            foreach (var gem in boardGems)
            {
                gem.ThiefMove = true;
            }
        }

        /// <summary>
        /// Flags for removal the delivery gem sitting on the first end tile found in the tile
        /// board's enumeration order. It handles at most one gem per call and returns true if it
        /// flagged one.
        /// </summary>
        public static bool DeliveryDestroy(Gem[,] boardGems, Tile[,] tb)
        {
            foreach (var tile in tb)
            {
                if (!tile.IsEnd) continue;
                if (!boardGems[tile.X, tile.Y].IsDelivery()) continue;
                boardGems[tile.X, tile.Y].AutoDestruct = true;
                // Returning after the first hit means a second delivery on another end tile waits
                // for a later call.
                return true;
            }

            return false;
        }

        private void GetDestroedFromMove(Gem[,] boardGems, ref List<Gem> dGems)
        {
            foreach (var gem in boardGems)
            {
                if (!gem.MarkAsDestoyed) continue;
                var g = new Gem();
                g.CopyProperties(gem);

                dGems.Add(g);
            }
        }

        private int GetScoreFromMove(Gem[,] boardGems)
        {
            var score = 0;
            foreach (var gem in boardGems)
            {
                if (gem.ScoreForDestoy != 0)
                    score += gem.ScoreForDestoy;
            }
            return score;
        }

        /// <summary>
        /// Destroys around each matched gem through BoardDestroy, passing the gem's own coordinates
        /// and a starting level of 0.
        /// </summary>
        private void TurnDestroy(Gem[,] boardGems, IEnumerable<Gem> gems)
        {
            foreach (var gem in gems)
            {
                _bd.DestroyUsableNeighbors(boardGems, gem.X, gem.Y, 0);
            }
        }

        /// <summary>
        /// A move is only offered when both of its cells are swappable tiles; Gem1 and Gem2 hold
        /// [x, y] pairs.
        /// </summary>
        public static bool TilesAreAvailable(Tile[,] tBoard, MatchPoint matchPoint)
        {
            var tile1 = tBoard[matchPoint.Gem1[0], matchPoint.Gem1[1]];
            var tile2 = tBoard[matchPoint.Gem2[0], matchPoint.Gem2[1]];
            return tile1.IsSwapable() && tile2.IsSwapable();
        }

        /// <summary>
        /// Builds every available swap, ranked best first. It collects pattern moves for each move
        /// matrix, then multicolor swaps, then special-with-special swaps. Duplicates are filtered
        /// with List.Contains, so two MatchPoints count as the same move when MatchPoint's equality
        /// says so, and the first score added for a pair is kept.
        /// </summary>
        public static List<MatchPoint> FindAllMoves(Gem[,] board, Tile[,] tBoard)
        {
            var allMoves = new List<MatchPoint>();

            foreach (var moveMatrixs in BoardSearch.MoveMatrixs)
            {
                AddMoves(board, tBoard, moveMatrixs, allMoves);
            }

            //мультиколор
            foreach (var gem in board)
            {
                // Each multicolor gem on a swappable tile can swap with a cross-neighbour whose
                // type is in GemTypesToMulticolarSawp.
                if (gem.GType != GemTypes.MultiColor) continue;
                if (!tBoard[gem.X, gem.Y].IsSwapable()) continue;
                var multies = BoardSearch.GetNeighbors(board, gem.X, gem.Y, StructureSearch.Cross, true, 1, false,
                    GemColor.NoColor, Gem.GemTypesToMulticolarSawp, true, true);

                foreach (var multi in multies)
                {
                    if (!tBoard[multi.X, multi.Y].IsSwapable()) continue;
                    // A multicolor swapped into a special scores 20 and one swapped into a plain
                    // gem scores 15, so these outrank the pattern moves from AddMoves whenever
                    // those score lower.
                    var mp = new MatchPoint(gem, multi, multi.IsSpecial()? 20:15);
                    if (allMoves.Contains(mp))
                        continue;
                    allMoves.Add(mp);
                }
            }

            // Second pass: two adjacent special gems can always be swapped to combine, scored 10.
            for (int x = 0; x < board.GetLength(0); x++)
            {
                for (int y = 0; y < board.GetLength(1); y++)
                {
                    var gem = board[x, y];
                    if (!gem.IsSpecial()) continue;
                    if (!tBoard[gem.X, gem.Y].IsSwapable()) continue;

                    var multies = BoardSearch.GetNeighbors(board, gem.X, gem.Y, StructureSearch.Cross, true, 1, false,
                        GemColor.NoColor, Gem.SpecialTypes, true, true);

                    foreach (var multi in multies)
                    {
                        if (!tBoard[multi.X, multi.Y].IsSwapable()) continue;
                        var mp = new MatchPoint(gem, multi, 10);
                        if (allMoves.Contains(mp))
                            continue;
                        allMoves.Add(mp);
                    }
                }
            }

            // Sorts by descending Score, e.g. scores 10, 20, 15 become 20, 15, 10. List.Sort is
            // not stable, so the order among equal scores is not fixed.
            allMoves.Sort(SortMovesbyScore);
            return allMoves;
        }

        /// <summary>
        /// The comparer is reversed (a lower score returns 1) so higher scores come first.
        /// </summary>
        public static int SortMovesbyScore(MatchPoint a, MatchPoint b)
        {
            if (a.Score < b.Score) return 1;
            if (a.Score > b.Score) return -1;
            return 0;
        }

        /// <summary>
        /// For one move matrix, searches each gem colour in turn and appends every match whose two
        /// cells are swappable and not empty and that is not already in the list.
        /// </summary>
        public static void AddMoves(Gem[,] board, Tile[,] tBoard, MoveMatrix mm, List<MatchPoint> allMoves)
        {
            foreach (var gemColor in Gem.Colors)
            {
                // A null result means this colour has no pattern for this matrix.
                var tempList = BoardSearch.FindSubmatrix(board, mm, gemColor, true);
                if (tempList == null) continue;
                foreach (var mp in tempList)
                {
                    if (!TilesAreAvailable(tBoard, mp))
                        continue;
                    if (board[mp.Gem1[0], mp.Gem1[1]].IsNothing() || board[mp.Gem2[0], mp.Gem2[1]].IsNothing())
                        continue;
                    if (allMoves.Contains(mp))
                        continue;
                    allMoves.Add(mp);
                }
            }
        }

        /// <summary>
        /// Same filters as AddMoves, but for a single colour, and it stops at the first valid move
        /// instead of collecting them.
        /// </summary>
        public static bool CheckGemIsMove(Gem[,] board, Tile[,] tBoard, GemColor gemColor)
        {
            foreach (var moveMatrixs in BoardSearch.MoveMatrixs)
            {
                var tempList = BoardSearch.FindSubmatrix(board, moveMatrixs, gemColor, true);
                if (tempList == null) continue;
                foreach (var mp in tempList)
                {
                    if (!TilesAreAvailable(tBoard, mp))
                        continue;
                    if (board[mp.Gem1[0], mp.Gem1[1]].IsNothing() || board[mp.Gem2[0], mp.Gem2[1]].IsNothing())
                        continue;
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Remaps each gem's colour through the dictionary. Every colour on the board, NoColor
        /// included, needs a key, or the indexer throws KeyNotFoundException.
        /// </summary>
        public static void RandomizeColors(Gem[,] board, Dictionary<GemColor, GemColor> d)
        {
            foreach (var gem in board)
            {
                gem.GColor = d[gem.GColor];
            }
        }

        /// <summary>
        /// List version of the colour remap, with the same rule that every colour present needs a
        /// key.
        /// </summary>
        public static void RandomizeColors(List<Gem> board, Dictionary<GemColor, GemColor> d)
        {
            foreach (var gem in board)
            {
                gem.GColor = d[gem.GColor];
            }
        }

        /// <summary>
        /// Applies the same colour remap to tile colours so coloured tiles stay in step with the
        /// remapped gems.
        /// </summary>
        public static void RandomizeTiles(Tile[,] board, Dictionary<GemColor, GemColor> d)
        {
            foreach (var tile in board)
            {
                tile.TileColor = d[tile.TileColor];
            }
        }



        /// <summary>
        /// Заспавнить волков
        /// </summary>
        /// <param name="bg"></param>
        /// <param name="wolftiles"></param>
        /// <param name="countToSwawn"></param>
        public void RespawnWolfs(Gem[,] bg, List<Tile> wolftiles, int countToSwawn)
        {
            // Collects every listed tile as a candidate, whether or not it held a wolf, after
            // clearing any Food gem on it to an empty cell.
            var wolfTilesList = new List<Tile>();
            //Убрать все волков
            foreach (var wolftile in wolftiles)
            {
                var wolf = bg[wolftile.X, wolftile.Y];
                if (wolf.GType == GemTypes.Food)
                {
                    wolf.GType = GemTypes.Nothing;
                    wolf.GColor = GemColor.NoColor;
                    if (_gc.GenerateVisual)
                    {
                        BoardVisualController.Instance.WolfHide(wolf, wolftile);
                    }
                }

                // Added outside the Food check, so tiles that held other gems can also be picked,
                // and their gem is overwritten.
                wolfTilesList.Add(wolftile);
            }

            // Spawns without replacement: each chosen tile is removed from the candidates. For
            // example, with 5 tiles and countToSwawn 7, all 5 get a wolf and the loop stops early.
            for (var i = 0; i < countToSwawn; i++)
            {
                if (wolfTilesList.Count == 0) break;
                var rndIndex = EcRandom.Range(0, wolfTilesList.Count);
                var rndWolfTile = wolfTilesList[rndIndex];
                var selectedGem = bg[rndWolfTile.X, rndWolfTile.Y];
                selectedGem.GType = GemTypes.Food;
                selectedGem.GColor = GemColor.NoColor;
                wolfTilesList.RemoveAt(rndIndex);

                if (_gc.GenerateVisual)
                {
                    BoardVisualController.Instance.WolfCreate(selectedGem, rndWolfTile);
                }
            }

        }

        /// <summary>
        /// Settles every cell after a destroy round. It clears the per-round player-move and search
        /// marks on all gems, and for gems marked destroyed either promotes them to their queued
        /// new type or empties them. It then passes each destroyed cell to the visual or non-visual
        /// destroy handler.
        /// </summary>
        private void GemAfterDestroyHandler(Gem[,] bg, Tile[,] tb)
        {
            //Destroy
            foreach (var gem in bg)
            {

                //Base animation
                if (gem.MarkAsPlayerMove)
                {
                    gem.MarkAsPlayerMove = false;
                }
                if (gem.MarkAsInSearch)
                {
                    gem.MarkAsInSearch = false;
                }


                // Cells not destroyed this round keep their type, colour and auto-destruct state.
                if (!gem.MarkAsDestoyed)
                    continue;
                gem.MarkAsDestoyed = false;


                // A gem marked with a new type stays on the board as that type, for example a
                // match that forms a special; the new colour is applied only if it was also
                // marked.
                if (gem.MarkAsNewType)
                {
                    gem.MarkAsNewType = false;
                    gem.GType = gem.NewType;
                    gem.NewType = GemTypes.Nothing;
                    if (gem.MarkAsNewColor)
                    {
                        gem.GColor = gem.NewColor;
                        gem.NewColor = GemColor.NoColor;
                        gem.MarkAsNewColor = false;
                    }

                    // Only specials and Cross3 keep a pending auto-destruct after promotion; other
                    // types drop it.
                    if (!gem.IsSpecial() && gem.GType != GemTypes.Cross3)
                    {
                        gem.AutoDestruct = false;
                        gem.AutoDestructQueue = 0;
                    }

                    // A running timer is cleared on promotion unless the gem was a BlockChest.
                    if (gem.Timer > 0 && gem.TypeOnDestroy != GemTypes.BlockChest)
                        gem.Timer = 0;
                }
                else
                {
                    // Without a new type the cell becomes empty, which is what the fall step later
                    // looks for (GType Nothing).
                    gem.GType = GemTypes.Nothing;
                    gem.GColor = GemColor.NoColor;
                    gem.AutoDestruct = false;
                    gem.AutoDestructQueue = 0;
                }

                if (_gc.GenerateVisual)
                {
                    BoardVisualController.Instance.DestroyGem(gem, tb[gem.X, gem.Y]);
                }
                else
                {
                    MathDestroyGem(gem, tb[gem.X, gem.Y]);
                }

                // The score is zeroed only after the visual or math destroy handler has been
                // called, so those calls still see it.
                gem.ScoreForDestoy = 0;
            }
        }


        /// <summary>
        /// Non-visual counterpart of the visual destroy: it reports the destroyed cell to the
        /// GameController's recipe counting and wears down ice or cookie tiles. The out result
        /// string is not used.
        /// </summary>
        private void MathDestroyGem(Gem gem, Tile tile)
        {
            var result = string.Empty;
            // On an ice tile the hit peels one ice layer and only an Ice1 placeholder is
            // registered; the gem itself is not registered and the cookie check is skipped.
            if (CheckGemOnIce(tile, gem, true))
            {
                var iceGem = new Gem { TypeOnDestroy = GemTypes.Ice1 };
                _gc.RegisterGemForRecipe(iceGem, out result);
                return;
            }
            _gc.RegisterGemForRecipe(gem, out result);
            // A cookie under the gem is checked on the GameController's current tiles and, if the
            // colour fits, registers an extra Hunny placeholder after the gem.
            if (CheckGemOnHunny(_gc.CurTiles, gem, true))
            {
                var hunGem = new Gem { TypeOnDestroy = GemTypes.Hunny };
                _gc.RegisterGemForRecipe(hunGem, out result);
            }
        }



        /// <summary>
        /// Advances falling by one step and returns true once the board is settled. It first tries
        /// straight falls (First); only if nothing moved does it clear the move marks and try the
        /// Second diagonal, and only if that also moved nothing does it try the Third diagonal.
        /// Callers repeat it until it returns true.
        /// </summary>
        public bool MoveSetpByStepV6(Gem[,] bg, Tile[,] tb)
        {
            int num;
            var lastmovedTemp = RunMoveAlgoritm6(bg, tb, _lastMove, out num
                , FallType.First);

            _lastMove = lastmovedTemp;

            // Diagonal passes only run when a straight pass moved nothing, so straight falls take
            // priority over sliding.
            if (num == 0)
            {
                foreach (var gem in bg)
                {
                    gem.MarkAsMovedInStack = false;
                }
                lastmovedTemp = RunMoveAlgoritm6(bg, tb, _lastMove, out num, FallType.Second);
                _lastMove = lastmovedTemp;
                if (num == 0)
                {

                    foreach (var gem in bg)
                    {
                        gem.MarkAsMovedInStack = false;
                    }
                    lastmovedTemp = RunMoveAlgoritm6(bg, tb, _lastMove, out num, FallType.Third);
                    _lastMove = lastmovedTemp;
                    if (num == 0){
                    foreach (var gem in bg)
                    {
                        gem.MarkAsMovedInStack = false;
                    }
                    }
                }
            }

            // Move marks are per step, so they are cleared before the next call whatever happened.
            foreach (var gem in bg)
            {
                gem.MarkAsMovedInStack = false;
            }

            // A settled board drops the chain of last-moved cells so the next destroy round starts
            // fresh.
            if (num == 0)
            {
                _lastMove = new List<Gem>();
            }

            return num == 0;
        }

        /// <summary>
        /// Runs one fall pass with a fixed fall type. It first continues from the cells filled last
        /// step, then scans the whole board. movedG counts every gem moved or spawned in the pass,
        /// and the returned list holds the cells filled at the head of each chain for the next
        /// step.
        /// </summary>
        private List<Gem> RunMoveAlgoritm6(Gem[,] bg, Tile[,] tb, List<Gem> lastMoved, out int movedG, FallType useLr)
        {
            var endGems = new List<Gem>();
            var gemsMoved = 0;
            foreach (var lg in lastMoved)
            {

                //Проверка падения по диагонали, если можно упадет Block
                var block = CheckfallableAllWay(bg, tb, lg, useLr);
                // CheckfallableAllWay gives back an empty cell next to the last-moved gem, or null
                // when there is none; that empty cell is what MoveGemToV6 tries to fill.
                if (block == null)
                    continue;

                var endGem2 = MoveGemToV6(bg, tb, block, ref gemsMoved, true, useLr);
                if (endGem2 != null)
                    endGems.Add(endGem2);
            }
            // The full scan runs after the chain continuation and shares the same move counter and
            // result list.
            gemsMoved = SearchToMoveGems(bg, tb, useLr, gemsMoved, endGems);
            movedG = gemsMoved;
            return endGems;
        }

        /// <summary>
        /// Scans every empty, non-blocker, non-None cell not yet filled this pass and tries to fill
        /// it. Down-gravity cells are visited in ascending x and y, and Up-gravity cells in
        /// descending order, with each pass limited to its own gravity direction.
        /// </summary>
        private int SearchToMoveGems(Gem[,] bg, Tile[,] tb, FallType useLr, int gemsMoved, List<Gem> endGems)
        {
            for (var x = 0; x < bg.GetLength(0); x++)
            {
                for (var y = 0; y < bg.GetLength(1); y++)
                {
                    // Left and Right gravity cells are not handled by either scan.
                    if (tb[x, y].GravityDirection != Direct.Down)
                        continue;
                    if (tb[x, y].IsBlocker())
                        continue;
                    if (tb[x, y].TileType == TileTypes.None)
                        continue;
                    var gem = bg[x, y];
                    if (gem.GType != GemTypes.Nothing)
                        continue;
                    if (gem.MarkAsMovedInStack)
                        continue;
                    var blockNext2 = MoveGemToV6(bg, tb, gem, ref gemsMoved, true, useLr);
                    if (blockNext2 != null)
                        endGems.Add(blockNext2);
                }
            }

            // Reverse order for Up gravity mirrors the Down scan.
            for (var x = bg.GetLength(0) - 1; x >= 0; x--)
            {
                for (var y = bg.GetLength(1) - 1; y >= 0; y--)
                {
                    if (tb[x, y].GravityDirection != Direct.Up)
                        continue;
                    if (tb[x, y].IsBlocker())
                        continue;
                    if (tb[x, y].TileType == TileTypes.None)
                        continue;
                    var gem = bg[x, y];
                    if (gem.GType != GemTypes.Nothing)
                        continue;
                    if (gem.MarkAsMovedInStack)
                        continue;
                    var blockNext2 = MoveGemToV6(bg, tb, gem, ref gemsMoved, true, useLr);
                    if (blockNext2 != null)
                        endGems.Add(blockNext2);
                }
            }

            return gemsMoved;
        }

        /// <summary>
        /// Fills the empty cell gem from the tile that feeds it and then recurses into the cell it
        /// emptied, so one call can pull down a whole column. Start tiles spawn a new gem instead.
        /// With firstInQueue set, only the given fall type is tried and the filled cell is
        /// returned; recursive calls use the defaults and try First, Second and Third in order
        /// until one works.
        /// </summary>
        private Gem MoveGemToV6(Gem[,] bg, Tile[,] tb, Gem gem, ref int newMovedCount, bool firstInQueue = false, FallType useLr = FallType.First)
        {
            var curTile = tb[gem.X, gem.Y];
            //Если с верху Start
            if (curTile.IsStart)
            {
                // A start tile has no source to pull from, so the cell is filled with a generated
                // gem and counted as moved.
                newMovedCount++;
                SmartGenerateNewGem(bg, gem, curTile);
                return null;
            }
            for (var l = (int)useLr; l <= 2; l++)
            {
                // With firstInQueue the loop runs a single iteration at the requested fall type.
                if (firstInQueue && l != (int)useLr)
                    continue;

                useLr = _tm[l];

                // Diagonal fills are refused when a gem straight up the column can still fall into
                // this cell, or when the diagonal source gem can fall straight down its own column
                // instead.
                if (useLr == FallType.Second || useLr == FallType.Third)
                {
                    if (ColumnCheckForFall(bg, tb, curTile))
                        continue;
                    var conTile = curTile.GetConnectionByType(useLr);
                    if (CheckBasicFallInColumn(bg, tb, bg[conTile.Coords.X, conTile.Coords.Y]))
                    {
                        continue;
                    }
                }
                
                // The connection must be valid and its source must hold an unmoved gem with
                // gravity on a non-blocker tile.
                var goOn = CheckConnectionTileGem(bg, tb, curTile, useLr);
                if (goOn)
                {
                    // The filled cell is marked so later scans in this pass do not try to fill it
                    // again.
                    gem.MarkAsMovedInStack = true;
                    var connector = curTile.GetConnectionByType(useLr);
                    // After a diagonal pull the cells beyond the source in its gravity direction
                    // are marked, which keeps them from being used as sources again in this pass.
                    if (useLr != FallType.First)
                        MarkCollumn(bg, tb, bg[connector.Coords.X, connector.Coords.Y]);
                    GemMoveByTileConnect(bg, gem, connector);
                    newMovedCount++;
                    // The source cell is now empty, so the same routine fills it next; the
                    // recursion stops at a start tile or when no connection can supply a gem.
                    MoveGemToV6(bg, tb, bg[connector.Coords.X, connector.Coords.Y], ref newMovedCount);
                    if (firstInQueue)
                        return gem;
                    break;
                }
            }

            return null;
        }

        /// <summary>
        /// Walks from the gem in its tile's gravity direction (Down means increasing x) and marks
        /// each cell as moved. It stops at the board edge, a change of gravity, a blocker or a gem
        /// without gravity.
        /// </summary>
        private void MarkCollumn(Gem[,] bg, Tile[,] tb, Gem gem)
        {
            var curDirection = tb[gem.X, gem.Y].GravityDirection;
            var znakResult = curDirection == Direct.Down ? 1 : -1;
            var newX = gem.X;

            while (true)
            {
                newX += znakResult;
                if (newX < 0 || newX == bg.GetLength(0))
                    break;
                
                if (tb[newX, gem.Y].GravityDirection != curDirection)
                    break;

                if (tb[newX, gem.Y].IsBlocker())
                    break;
                
                if (!bg[newX, gem.Y].IsHaveGravity())
                    break;

                bg[newX, gem.Y].MarkAsMovedInStack = true;
            }
        }

        

        /// <summary>
        /// В этой колнке можно упасть без доп проверок?
        /// </summary>
        /// <param name="bg"></param>
        /// <param name="tb"></param>
        /// <param name="gem"></param>
        /// <returns></returns>
        private bool CheckBasicFallInColumn(Gem[,] bg, Tile[,] tb, Gem gem)
        {
            // Same walk as MarkCollumn, but it returns true on reaching an empty cell, meaning the
            // gem has a straight fall of its own. It returns false at the edge, a gravity change,
            // a blocker, a gem without gravity or a None tile.
            var curDirection = tb[gem.X, gem.Y].GravityDirection;
            var znakResult = curDirection == Direct.Down ? 1 : -1;
            var newX = gem.X;

            while (true)
            {
                newX += znakResult;
                if (newX < 0 || newX == bg.GetLength(0))
                    return false;
                
                if (tb[newX, gem.Y].GravityDirection != curDirection)
                    return false;

                if (tb[newX, gem.Y].IsBlocker())
                    return false;
                
                if (!bg[newX, gem.Y].IsHaveGravity())
                    return false;

                if (tb[newX, gem.Y].TileType == TileTypes.None)
                    return false;
                
                if (bg[newX, gem.Y].GType == GemTypes.Nothing)
                    return true;
            }
        }
        /// <summary>
        /// Returns the first empty, gravity-holding, non-blocker cell one step ahead in x (gem.X +
        /// 1), checked straight first, then at y - 1, then at y + 1. useLr plays no part.
        /// </summary>
        private Gem CheckfallableAllWay(Gem[,] bg, Tile[,] tb, Gem gem, FallType useLr)
        {
            //Force down
            if (CheckFallable(bg, tb, gem.X + 1, gem.Y))
            {
                return bg[gem.X + 1, gem.Y];
            }
            //Left
            if (CheckFallable(bg, tb, gem.X + 1, gem.Y - 1))
            {
                return bg[gem.X + 1, gem.Y - 1];
            }
            //Right
            if (CheckFallable(bg, tb, gem.X + 1, gem.Y + 1))
            {
                return bg[gem.X + 1, gem.Y + 1];
            }
            return null;
        }
        /// <summary>
        /// A cell can be fallen into if it is on the board, not a blocker, has gravity and is
        /// empty; out-of-range coordinates just give false, so neighbours at the edge need no
        /// separate check.
        /// </summary>
        private bool CheckFallable(Gem[,] bg, Tile[,] tb, int x, int y)
        {
            if (x < 0 || y < 0 || x >= bg.GetLength(0) || y >= bg.GetLength(1))
                return false;
            if (tb[x, y].IsBlocker())
                return false;
            if (!bg[x, y].IsHaveGravity())
                return false;

            if (bg[x, y].GType == GemTypes.Nothing)
                return true;
            return false;
        }

        /// <summary>
        /// A cell can supply a gem if it is on the board, not already moved this pass, has gravity,
        /// is on a non-blocker tile and is not empty.
        /// </summary>
        private bool CheckMoveble(Gem[,] bg, Tile[,] tb, CoordinatsPair c)
        {

            if (c.X < 0 || c.Y < 0 || c.X >= bg.GetLength(0) || c.Y >= bg.GetLength(1))
                return false;

            if (bg[c.X, c.Y].MarkAsMovedInStack)
                return false;

            if (!bg[c.X, c.Y].IsHaveGravity())
                return false;

            if (tb[c.X, c.Y].IsBlocker())
                return false;

            if (bg[c.X, c.Y].GType == GemTypes.Nothing)
                return false;

            return true;
        }

        /// <summary>
        /// Follows the tile's connection for the given fall type and checks whether its source cell
        /// can supply a gem.
        /// </summary>
        private bool CheckConnectionTileGem(Gem[,] bg, Tile[,] tb, Tile t, FallType fallType)
        {
            var p = t.GetConnectionByType(fallType);

            // Missing connections are built as invalid TileConnects by CreateConnectionTiles, so
            // they never supply gems.
            if (!p.IsValid) return false;

            var g = p.Coords;
            //Попытка упавть в коннектед блоке________________________________
            return CheckMoveble(bg, tb, g);
        }

        /// <summary>
        /// Follows First connections upward from tile t through empty cells. It returns true at the
        /// first gem found and false at the end of the chain, a gem without gravity or a blocker.
        /// </summary>
        private bool ColumnCheckForFall(Gem[,] bg, Tile[,] tb, Tile t)
        {
            var p = t.GetConnectionByType(FallType.First); //Только вниз

            while (true)
            {
                if (!p.IsValid) return false;
                var g = p.Coords;
                if (!bg[g.X, g.Y].IsHaveGravity()) return false;

                if (tb[g.X, g.Y].IsBlocker()) return false;

                // An empty cell on the way is passed over, so a gem several cells up still counts.
                if (bg[g.X, g.Y].GType != GemTypes.Nothing) return true;

                p = tb[g.X, g.Y].GetConnectionByType(FallType.First); //Только вниз
            }
        }

        private void GemMoveByTileConnect(Gem[,] bg, Gem gem, TileConnect c)
        {
            //Сделать перенос гема
            //Без пременные гема Update не делает анимацию переноседания гема

            gem.CopyProperties(bg[c.Coords.X, c.Coords.Y]);
            // The animation is picked by how the tiles are linked: a plain fall, a fall across
            // None tiles, or a teleport.
            if (_gc.GenerateVisual)
            {
                if (c.ConnectionType == ConnectionTilesType.SimpleFall)
                {
                    BoardVisualController.Instance.MoveGemInSimpleFall(gem, bg[c.Coords.X, c.Coords.Y]);
                }
                if (c.ConnectionType == ConnectionTilesType.FallFromNone)
                {
                    BoardVisualController.Instance.MoveGemInNoneFall(gem, bg[c.Coords.X, c.Coords.Y]);
                }
                if (c.ConnectionType == ConnectionTilesType.FallFromTeleport)
                {
                    BoardVisualController.Instance.MoveGemInTp(gem, bg[c.Coords.X, c.Coords.Y]);
                }
            }


            // The source is emptied only after its properties were copied into the target, so no
            // data is lost in the move.
            bg[c.Coords.X, c.Coords.Y].ToNothing();
        }
        //Установить гем на Hungry
        public static bool CheckGemOnHunny(Tile[,] tb, Gem gem, bool updateBoard = false)
        {
            // True when the gem sits on a cookie tile and the tile accepts any colour, matches the
            // gem's destroy colour, or the gem was destroyed by a skill.
            var tile = tb[gem.X, gem.Y];
            var result = (tile.TileType == TileTypes.Cookie1 || tile.TileType == TileTypes.Cookie2) && (tile.TileColor == GemColor.AnyColor || gem.ColorOnDestroy == tile.TileColor || gem.DestroyBySkill );
            // With updateBoard each hit removes one cookie layer: Cookie2 becomes Cookie1 and
            // Cookie1 becomes Base.
            if (updateBoard && result)
                tile.TileType = tile.TileType == TileTypes.Cookie1 ? TileTypes.Base : TileTypes.Cookie1;
            return result;
        }

        /// <summary>
        /// True for any of the three ice levels; with updateBoard one layer is removed, so Ice3
        /// takes three hits to reach Base.
        /// </summary>
        public static bool CheckGemOnIce(Tile tile, Gem gem, bool updateBoard = false)
        {
            var result = tile.TileType == TileTypes.Ice1 || tile.TileType == TileTypes.Ice2 ||
                         tile.TileType == TileTypes.Ice3;

            if (updateBoard && result)
            {
                switch (tile.TileType)
                {
                    case TileTypes.Ice3:
                        tile.TileType = TileTypes.Ice2;
                        break;
                    case TileTypes.Ice2:
                        tile.TileType = TileTypes.Ice1;
                        break;
                    case TileTypes.Ice1:
                        tile.TileType = TileTypes.Base;
                        break;
                }
            }
            return result;
        }


        /// <summary>
        /// Picks the cell where a new special gem forms: the player's moved gem if it is g or in
        /// the row or column match, checked in that order; otherwise a random gem from the row and
        /// column lists.
        /// </summary>
        public static Gem GetPositionForSpecialGem(Gem g, List<Gem> rowGems, List<Gem> colGems)
        {
            if (g.MarkAsPlayerMove)
                return g;
            foreach (var gem in rowGems)
            {
                if (gem.MarkAsPlayerMove)
                    return gem;
            }
            foreach (var gem in colGems)
            {
                if (gem.MarkAsPlayerMove)
                    return gem;
            }
            // This fallback indexes into the union of both lists, so together they must hold at
            // least one gem when no player-moved gem was found.
            var allGems = new List<Gem>();
            allGems.AddRange(rowGems);
            allGems.AddRange(colGems);
            return allGems[EcRandom.Range(0, allGems.Count)];
        }

        /// <summary>
        /// True when (x, y) is on the board, that gem is not already being destroyed or retyped,
        /// and it shares g's colour.
        /// </summary>
        public static bool HaveUsableNeighbors(Gem[,] bg, Gem g, int x, int y)
        {
            if (x >= bg.GetLength(0) || y >= bg.GetLength(1) || x < 0 || y < 0) return false;
            if (bg[x, y].MarkAsDestoyed || bg[x, y].MarkAsNewType) return false;
            return CompareToGemsForAutoAction(g, bg[x, y]);
        }

        public static bool CompareToGemsForAutoAction(Gem g1, Gem g2)
        {
            // Colourless gems never match, even with each other.
            if (g1.GColor == g2.GColor && g1.GColor != GemColor.NoColor) return true;
            return false;
        }

        //Поменять местами два объекта на поле
        public void SwapTwoGems(Gem[,] bg, Gem g1, Gem g2)
        {
            // Convenience overload that swaps by the gems' current coordinates.
            SwapTwoGems(bg, new[] { g1.X, g1.Y }, new[] { g2.X, g2.Y });
        }

        //Поменять местами два объекта на поле по координатам
        public void SwapTwoGems(Gem[,] bg, int[] p1, int[] p2)
        {
            // Swaps the two cells, plays the swipe when visuals are on, arms combos and marks both
            // cells as the player's move.
            var gem1 = bg[p1[0], p1[1]];
            var gem2 = bg[p2[0], p2[1]];

            gem1.Swap(gem2);

            if (_gc.GenerateVisual)
            {
                BoardVisualController.Instance.AddSwipeAnimation(p1, p2, true, false, true, true, false);
                BoardVisualController.Instance.StartAnimations();
                BoardVisualController.Instance.Swap(gem1, gem2);
            }
            //Если обе были специальными запустить таймер уничтожения обоих объектов
            if (gem1.IsSpecial() && gem2.IsSpecial() || (gem1.GType == GemTypes.MultiColor || gem2.GType == GemTypes.MultiColor))
            {
                // Because && binds tighter than ||, this runs when both are special or when either
                // is a multicolor. Both then self-destruct in the first queue slot, with gem1
                // flagged as the one the finger moved and each linked to the other.
                gem1.AutoDestruct = true;
                gem2.AutoDestruct = true;
                gem1.AutoDestructQueue = 0;
                gem2.AutoDestructQueue = 0;
                gem1.IsFingerFirst = true;
                gem1.ConnectionGem = gem2;
                gem2.ConnectionGem = gem1;
            }

            //Проверить обе клетки, что бы понять это ход игрока (борд не может двигаться без хода игрока)
            gem1.MarkAsPlayerMove = true;
            gem2.MarkAsPlayerMove = true;

            //Algoritm move
            if (!_gc.GenerateVisual)
            {
                // Without visuals there is no animation callback, so the cycle is advanced at
                // once.
                _gc.AnimationDone();
            }
        }

        /// <summary>
        /// Returns true if any cell is empty; a settled board has none.
        /// </summary>
        public static bool CheckBoardForError(Gem[,] board)
        {
            foreach (var gem in board)
            {
                if (gem.GType == GemTypes.Nothing) return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the Immutable flag on every gem.
        /// </summary>
        public static void CleanImmutable(Gem[,] board)
        {
            foreach (var gem in board)
            {
                gem.Immutable = false;
            }
        }

        /// <summary>
        /// Clears the in-search mark on every gem; every cell must hold a Gem.
        /// </summary>
        public static void CleanInSearch(Gem[,] board)
        {
            foreach (var gem in board)
            {
                gem.MarkAsInSearch = false;
            }
        }

        /// <summary>
        /// Returns one random eligible Base gem, or null when none qualify.
        /// </summary>
        public static Gem GetRandomGemForBuster(Gem[,] board, Tile[,] tb, bool immutable = false)
        {
            var list = GetRandomGemsForBuster(board, tb, immutable);
            if (list.Count == 0) return null;
            // Unity's int Random.Range excludes the upper bound, so the index is always in range
            // for a non-empty list.
            var r = Random.Range(0, list.Count);
            return list[r];
        }

        /// <summary>
        /// Gathers all Base gems across the board with a square search from (0, 0) of radius 99,
        /// then drops those on ice tiles.
        /// </summary>
        public static List<Gem> GetRandomGemsForBuster(Gem[,] board, Tile[,] tb, bool immutable = false)
        {
            var l = BoardSearch.GetNeighbors(board, 0, 0, StructureSearch.Squad, false, 99, true, GemColor.NoColor, new HashSet<GemTypes>() { GemTypes.Base }, false, true);
            // Iterating backwards lets RemoveAt run without skipping the element that shifts into
            // the removed slot.
            for (var i = l.Count - 1; i >= 0; i--)
            {
                var gem = l[i];
                var t = tb[gem.X, gem.Y];
                if (t.TileType == TileTypes.Ice1 || t.TileType == TileTypes.Ice2 || t.TileType == TileTypes.Ice3)
                    l.RemoveAt(i);
            }
            return l;
        }

        /// <summary>
        /// Turns up to deltaTurns random Base gems into Row or Col specials when a level is won
        /// with turns left.
        /// </summary>
        public void WinPhasePre(Gem[,] bg, int deltaTurns)
        {
            var neighbors = BoardSearch.GetNeighbors(bg, 0, 0, StructureSearch.Squad, false, 99, true, GemColor.NoColor, new HashSet<GemTypes>() { GemTypes.Base }, false, false);
            // Clamps the count to the candidates available; for example, 5 turns left with 3 Base
            // gems gives 3 specials.
            if (neighbors.Count < deltaTurns)
            {
                deltaTurns = neighbors.Count;
            }

            var gemsSelected = new Gem[deltaTurns];

            //Выбрать рандомные гемы и убрать их с колекции на подходящие
            for (var i = 0; i < deltaTurns; i++)
            {
                // Each pick is removed from the candidates, so no gem is chosen twice.
                var randomIndex = EcRandom.Range(0, neighbors.Count);
                gemsSelected[i] = neighbors[randomIndex];
                neighbors.RemoveAt(randomIndex);
            }


            //Создание базы
            for (var index = 0; index < gemsSelected.Length; index++)
            {
                var gem = gemsSelected[index];
                // A roll of 0 makes a Col special and any other value a Row special.
                gem.GType = EcRandom.Range(0, 2) == 0 ? GemTypes.Col : GemTypes.Row;
                // The bonus score is set only for the duration of the visual creation call and
                // then cleared.
                gem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.BonusEnd);
                //Run generator for gem
                if (_gc.GenerateVisual)
                {
                    BoardVisualController.Instance.CreateWinGem(gem, index);
                }
                gem.ScoreForDestoy = 0;
            }
        }

        /// <summary>
        /// Places the level's sticking buster types on random Base gems, one per cached type and in
        /// the cached order, all coloured with the current sticker colour. The deltaTurns argument
        /// is replaced by the number of cached types.
        /// </summary>
        public void HalloweenBase(Gem[,] bg, int deltaTurns)
        {
            // Levels without sticking busters skip the whole placement.
            if (_gc.CurLevelSettings.ListStickingBusters == null || _gc.CurLevelSettings.ListStickingBusters.Count == 0)
            {
                Debug.Log("[HALLOWEEN] NO GEM TYPES DEFINED");
                return;
            }

            Debug.Log("[HALLOWEEN] УСТАНОВИТЬ ЦВЕТ СУПЕР ПРИЛИПАЛЫ");
            var stickerColor = StickerInfoView.GetGemColorByStickerType();

            // The buster types are read from level settings only while the cache is empty.
            if (HalloweenBusters.Count == 0)
            {
                Debug.Log("[HALLOWEEN] Первый раз устанавливаем гем типы для хеллоуина.");
                foreach (var busterGem in _gc.CurLevelSettings.ListStickingBusters)
                {
                    HalloweenBusters.Add(busterGem.GType);
                }
            }

            deltaTurns = HalloweenBusters.Count;

            // Candidates are Base gems anywhere on the board; if there are fewer than buster
            // types, the later types in the list are not placed.
            var neighbors = BoardSearch.GetNeighbors(bg, 0, 0, StructureSearch.Squad, false, 99, true, GemColor.NoColor, new HashSet<GemTypes>() { GemTypes.Base }, false, false);
            if (neighbors.Count < deltaTurns)
            {
                deltaTurns = neighbors.Count;
            }

            var gemsSelected = new Gem[deltaTurns];

            for (var i = 0; i < deltaTurns; i++)
            {
                var randomIndex = EcRandom.Range(0, neighbors.Count);
                gemsSelected[i] = neighbors[randomIndex];
                neighbors.RemoveAt(randomIndex);
            }

            for (var index = 0; index < gemsSelected.Length; index++)
            {
                var gem = gemsSelected[index];
                gem.IsCreatedByPumpkin = true;
                gem.GType = HalloweenBusters[index];
                gem.GColor = stickerColor;
                // Multicolor gems are placed without auto-destruct; every other buster type goes
                // off on its own.
                if (gem.GType != GemTypes.MultiColor)
                {
                    gem.AutoDestruct = true;
                }
                gem.ScoreForDestoy = _gc.GetScoreForDestroy(DestroyScoreType.BonusEnd);
                if (_gc.GenerateVisual)
                {
                    BoardVisualController.Instance.CreateHalloweenGem(gem, index);
                }
                gem.ScoreForDestoy = 0;
            }
        }

        /// <summary>
        /// Arms every special gem on the board to self-destruct and returns how many were armed.
        /// </summary>
        public int WinPhaseEnd(Gem[,] bg)
        {
            var n = BoardSearch.GetNeighbors(bg, 0, 0, StructureSearch.Squad, false, 99, false, GemColor.NoColor, Gem.SpecialTypes, false, false);
            for (var i = 0; i < n.Count; i++)
            {
                var g = n[i];
                g.AutoDestruct = true;
                // Gems go off in pairs: with 5 specials the queues are 0, 0, 1, 1, 2.
                var queue = i / 2;
                g.AutoDestructQueue = queue;
            }
            return n.Count;
        }

        //Задать автоподключение тайлов
        public void AutoChainTiles(Gem[,] gemBoard, Tile[,] tileBoard)
        {
            // Rebuilds start and end flags and the three fall connections for every tile, so it
            // must run before any fall. None tiles get invalid connections and are marked
            // AutoSpawnEnd. Other tiles look straight against gravity (First) without a depth
            // limit, and one step diagonally for Second and Third.
            for (int x = 0; x < tileBoard.GetLength(0); x++)
            {
                for (int y = 0; y < tileBoard.GetLength(1); y++)
                {
                    var curT = tileBoard[x, y];
                    // None tiles are marked AutoSpawnEnd so that connections searched through them
                    // are not treated as designer end tiles.
                    if (curT.TileType == TileTypes.None)
                    {
                        curT.AutoSpawnEnd = true;
                        curT.SetEndtSafe(false);
                        curT.SetStartSafe(false);
                        curT.ConnectedFirst = new TileConnect();
                        curT.ConnectedSecond = new TileConnect();
                        curT.ConnectedThird = new TileConnect();
                        continue;
                    }

                    //Ищем подключения - второстепенные отключения
                    curT.SetEndtSafe(false);
                    // The start and end flags are cleared before searching, since the searches
                    // below set them again.
                    curT.SetStartSafe(false);

                    // Looks in the gravity direction only for its side effect of marking the tile
                    // as an end; the tile it returns is discarded.
                    FindConnectToTile(tileBoard, x, y, out var subType, -1);

                    //FallType First
                    var tempTile = FindConnectToTile(tileBoard, x, y, out subType);
                    // Straight link against gravity; passing over None tiles makes it a
                    // FallFromNone link.
                    curT.ConnectedFirst = CreateConnectionTiles(tempTile, subType);

                    //FallType Second
                    tempTile = FindConnectToTile(tileBoard, x, y, out subType, 1, 1, 1);
                    // For Down gravity this is the cell at (x - 1, y + 1), and Third below is (x -
                    // 1, y - 1); maxDeep 1 means a None cell there leaves no diagonal link.
                    curT.ConnectedSecond = CreateConnectionTiles(tempTile, subType);

                    //FallType Third
                    tempTile = FindConnectToTile(tileBoard, x, y, out subType, 1, -1, 1);
                    curT.ConnectedThird = CreateConnectionTiles(tempTile, subType);
                }
            }
        }

        /// <summary>
        /// Turns a found tile into a connection; a missing or unavailable tile gives an invalid
        /// one.
        /// </summary>
        private TileConnect CreateConnectionTiles(Tile t, ConnectionTilesType type)
        {
            if (t == null || !t.IsAvailabel())
                return new TileConnect(false);

            return new TileConnect(new CoordinatsPair(t.X, t.Y), type);
        }

        /// <summary>
        /// Bounds-checked cell lookup that returns null off the board instead of throwing.
        /// </summary>
        public static Tile GetTileByCoords(Tile[,] tb, int x, int y)
        {
            if (x >= tb.GetLength(0) || y >= tb.GetLength(1) || x < 0 || y < 0) return null;
            return tb[x, y];
        }

        /// <summary>
        /// Walks from (x, y) along the tile's gravity axis, against gravity when gravityZnak is 1
        /// and with it when it is -1, shifted sideways by tileSide per step. It returns the first
        /// usable tile, or null. Straight searches that leave the board or hit a gravity change
        /// mark the tile as a start (looking up) or an end (looking down). For example, for Down
        /// gravity at (4, 2) with no None tiles, the First search returns (3, 2).
        /// </summary>
        private Tile FindConnectToTile(Tile[,] tb, int x, int y, out ConnectionTilesType type, int gravityZnak = 1, int tileSide = 0, int maxDeep = 99)
        {
            // Default link type; changed to FallFromNone if the walk crosses a None tile.
            type = ConnectionTilesType.SimpleFall;
            var iterator = 0;
            var curTile = tb[x, y];

            var goPr = true;

            // A straight search on a tile with TpOut returns the tile whose TpIn matches, searched
            // in the GameController's current tiles, as a teleport link.
            if (curTile.TpOut > 0 && tileSide == 0)
            {
                type = ConnectionTilesType.FallFromTeleport;
                foreach (var t in GameLoader.Instance.CurGC.CurTiles)
                {
                    if (curTile.TpOut == t.TpIn)
                        return t;
                }
            }

            // A start tile that is not AutoSpawnEnd gets no link.
            if (curTile.AutoSpawnEnd == false)
                if (curTile.IsStart)
                    return null;

            while (goPr)
            {
                iterator++;
                // iterator counts steps; with maxDeep 1 only the adjacent cell is tried.
                if (iterator > maxDeep) return null;

                var nix = x;
                var niy = y;

                // For Left and Right gravity only y changes and tileSide has no effect.
                switch (curTile.GravityDirection)
                {
                    case Direct.Down:
                    {
                        nix = x - 1 * iterator * gravityZnak;
                        niy = y + 1 * iterator * tileSide;
                    }
                        break;
                    case Direct.Up:
                    {
                        nix = x + 1 * iterator * gravityZnak;
                        niy = y - 1 * iterator * tileSide;
                    }
                        break;
                    case Direct.Left:
                        niy = y + 1 * iterator * gravityZnak;
                        break;
                    case Direct.Right:
                        niy = y - 1 * iterator * gravityZnak;
                        break;
                    default:
                        break;
                }

                var nextTile = GetTileByCoords(tb, nix, niy);

                // Off the board: a straight downward search marks an end unless the tile is a
                // teleport entrance, and a straight upward search marks a start unless the tile is
                // a teleport exit.
                if (nextTile == null)
                {
                    if (gravityZnak == -1 && tileSide == 0)
                        if (curTile.TpIn == 0)
                            curTile.SetEndtSafe(true);

                    if (gravityZnak == 1 && tileSide == 0)
                        if (curTile.TpOut == 0)
                            curTile.SetStartSafe(true);

                    return null;
                }

                // A straight search that reaches a designer end tile (not AutoSpawnEnd) makes the
                // current tile a start and gives no link.
                if (!nextTile.AutoSpawnEnd && nextTile.IsEnd && tileSide == 0)
                {
                    curTile.SetStartSafe(true);
                    return null;
                }

                // A teleport entrance never feeds the tile behind it directly.
                if (nextTile.TpIn > 0)
                {
                    return null;
                }

                // None tiles are stepped over, so gems can fall across gaps in the board.
                if (nextTile.TileType == TileTypes.None)
                {
                    type = ConnectionTilesType.FallFromNone;
                    continue;
                }

                // A different gravity on the next tile ends the chain, and a straight search marks
                // the tile as an end or a start just as at the board edge.
                if (nextTile.GravityDirection != curTile.GravityDirection)
                {
                    if (gravityZnak == -1 && tileSide == 0)
                        curTile.SetEndtSafe(true);
                    if (gravityZnak == 1 && tileSide == 0)
                        curTile.SetStartSafe(true);
                    return null;
                }

                return nextTile;
            }

            return null;
        }

        /// <summary>
        /// Returns the ColorChanger tiles in the tile board's enumeration order.
        /// </summary>
        public static List<Tile> GetAllColoredTiles(Tile[,] tileBoard)
        {
            var res = new List<Tile>();
            foreach (var tile in tileBoard)
            {
                if(tile.TileType == TileTypes.ColorChanger)
                    res.Add(tile);
            }
            return res;
        }

        /// <summary>
        /// Returns the tiles flagged Food, which RespawnWolfs uses as its candidate tiles.
        /// </summary>
        public static List<Tile> GetAllWolfTiles(Tile[,] tb)
        {

            var res = new List<Tile>();

            foreach (var t in tb)
            {
                if (t.Food)
                {
                    res.Add(t);
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the tiles flagged as delivery spawns.
        /// </summary>
        public static List<Tile> GetAllDeliverySpawnTile(Tile[,] tb)
        {
            var res = new List<Tile>();

            foreach (var t in tb)
            {
                if (t.IsDiliverySpawn)
                {
                    res.Add(t);
                }
            }

            return res;
        }

        /// <summary>
        /// Генерация гема сверху
        /// </summary>
        /// <param name="bg"></param>
        /// <param name="gem"></param>
        /// <param name="tile"></param>
        private void SmartGenerateNewGem(Gem[,] bg, Gem gem, Tile tile)
        {
            // Fills the start cell and, when visuals are on, shows the gem appearing at the top.
            GenerateGem(bg, gem, tile);
            if (_gc.GenerateVisual)
            { 
                BoardVisualController.Instance.CreateGemOnTop(gem, tile);
            }
            // Marked so this pass does not treat the new gem as a source straight away.
            gem.MarkAsMovedInStack = true;
            _countNewGemsCreated++;
        }

        /// <summary>
        /// Chooses what a spawned gem becomes, in priority order: the level's scripted first gems,
        /// then the GameController's spawn queue, then a new delivery, then a fake gem, and finally
        /// a random colour with a possible timer bomb.
        /// </summary>
        private void GenerateGem(Gem[,] bg, Gem gem, Tile tile)
        {
            // Scripted gems are taken by spawn count: with 3 entries, spawns 0, 1 and 2 copy them
            // in order and later spawns fall through.
            if (_gc.CurLevelSettings.ListFirstGems.Count > _countNewGemsCreated)
            {
                gem.CopyProperties(_gc.CurLevelSettings.ListFirstGems[_countNewGemsCreated]);
                return;
            }
            if (_gc.ToSpwanQueue.Count > 0)
            {
                gem.CopyProperties(_gc.ToSpwanQueue.Dequeue());
                return;
            }
            //заспавнить NEW DELIVERY
            if (BoardGemGenerator.GenerateNewDelivery(bg, gem, tile, _gc.SpawnDeliveryTiles, _gc.FirstRecipe))
                return;

            if (_gc.GenerateFakeGem)
            {
                gem.SetRandomFake(-1, -1);
                return;
            }

            //Прокрутить процентнозы по цветам
            BoardGemGenerator.SetRandomGem(gem, _gc.SwapColors, _gc.CurLevelSettings.ColorPercents);

            //Прокрутить процентный шанс появление таймерной бомбы
            BoardTimerBomb.SetRandomTimerBomb(gem, _gc.CurLevelSettings.TimerBombPercent,
                _gc.CurLevelSettings.TimerBombMin, _gc.CurLevelSettings.TimerBombMax);
        }

        /// <summary>
        /// Turns one random Base gem into the gem for the chosen buster; returns false only when no
        /// gem can be found.
        /// </summary>
        public static bool SetBusterToBoard(Gem[,] currentBoard, Tile[,] tileBoard, Busters buster, out Gem g)
        {
            // The second lookup is made only if the first finds nothing.
            g = GetRandomGemForBuster(currentBoard, tileBoard, true);
            if (g == null)
            {
                g = GetRandomGemForBuster(currentBoard, tileBoard);
                if (g == null)
                    return false;
            }

            switch (buster)
            {
                case Busters.BMulticolor:
                    // Multicolor also drops the gem's colour; Diamond and Diag keep the colour the
                    // gem had.
                    g.GType = GemTypes.MultiColor;
                    g.GColor = GemColor.NoColor;
                    break;
                case Busters.BBlini:
                    g.GType = GemTypes.Diamond;
                    break;
                case Busters.BBum:
                    g.GType = GemTypes.Diag;
                    break;
            }

            // A buster not listed in the switch leaves the chosen gem unchanged but still reports
            // success.
            return true;
        }
    }
}
