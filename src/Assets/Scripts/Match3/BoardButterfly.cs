/*
 * Handles thief gems that appear on configured board cells and then travel along the board's fall
 * connections. CheckForButterflySpawn turns randomly chosen configured cells into thieves on due
 * turns, queues a copy of each replaced gem in ToSpwanQueue, and records the turn in _lastSpawnT.
 * CheckButterflyForMove finds the first thief able to move. It then either swaps that thief with
 * the gem its tile falls into, or turns it back into a base gem on a start tile or a teleport
 * link. CheckBoardForThiefView sets thief cells directly: all of them in edit mode, otherwise a
 * shuffled subset.
 */
using System.Collections.Generic;
using SelriRex;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Повелитель сдвигов
    /// </summary>
    public class BoardButterfly
    {
        /// <summary>
        /// Проверить на падение
        /// </summary>
        /// <param name="gc"></param>
        /// <returns></returns>
        public static bool CheckButterflyForMove(GameController gc)
        {
            // No movement in the win or recipe-done phases, while a time bomb is running, or on
            // levels without butterfly cells.
            if (gc.InWinPhase || gc.InRecipeDone || gc.IsTimeBombRunned)
            {
                return false;
            }
            if (gc.CurLevelSettings.LevelButterflys.Count == 0)
            {
                return false;
            }

            // Only one thief moves per call: the first one found.
            Gem gem = CheckBoardForButterflyWithMove(gc.CurrentBoard, gc.CurTiles);
            if (gem == null)
            {
                return false;
            }

            MoveButterFly(gc.CurrentBoard, gc.CurTiles, gem, gc.GenerateVisual);
            return true;
        }

        /// <summary>
        /// Проверить спаун сдвигов
        /// </summary>
        /// <param name="gc"></param>
        /// <returns></returns>
        public static bool CheckForButterflySpawn(GameController gc)
        {
            if (gc.CurLevelSettings.LevelButterflys.Count == 0)
            {
                return false;
            }

            // At most one spawn round per turn, because _lastSpawnT is set to the current turn
            // whenever a thief spawns below.
            if (gc._lastSpawnT == (int)gc.CurrentTurn)
            {
                return false;
            }

            if (gc.CurPlayer == Players.Player2 && gc.CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)
            {
                return false;
            }

            // && binds tighter than ||, so this reads (old logic and turn off the rate) or (turn
            // before SpawnFirstTurn). New logic skips the rate test but still waits for the first
            // turn. Example with SpawnFirstTurn 2 and SpawnRateTurns 3: old logic spawns on turns
            // 2, 5, 8, and turn 1 never spawns. Under old logic SpawnRateTurns is a modulo divisor
            // and must be nonzero.
            if (!gc.CurLevelSettings.ButterflySpawnRate.UseNewLogic &&
                ((int)gc.CurrentTurn - gc.CurLevelSettings.ButterflySpawnRate.SpawnFirstTurn) %
                gc.CurLevelSettings.ButterflySpawnRate.SpawnRateTurns != 0 ||
                (int)gc.CurrentTurn - gc.CurLevelSettings.ButterflySpawnRate.SpawnFirstTurn < 0)
            {
                return false;
            }

            int spawnCount = 0;

            // New logic tops the board up to SpawnCount thieves: SpawnCount 3 with one thief
            // present spawns 2, and nothing spawns once the count is reached. Old logic always
            // tries SpawnCount.
            if (gc.CurLevelSettings.ButterflySpawnRate.UseNewLogic)
            {
                int thiefExist = 0;
                foreach (Gem gem in gc.CurrentBoard)
                {
                    if (gem.GType == GemTypes.Thief)
                    {
                        thiefExist++;
                    }
                }

                if (thiefExist < gc.CurLevelSettings.ButterflySpawnRate.SpawnCount)
                {
                    spawnCount = gc.CurLevelSettings.ButterflySpawnRate.SpawnCount - thiefExist;
                }
            }
            else
            {
                spawnCount = gc.CurLevelSettings.ButterflySpawnRate.SpawnCount;
            }
            
            bool spawned = false;
            for (int i = 0; i < spawnCount; i++)
            {
                Gem gem = GetGemToButterflySpawn(gc);
                if (gem == null)
                {
                    // Out of free configured cells, so it reports whether any thief was placed
                    // before that.
                    return spawned;
                }

                spawned = true;
                
                gem.ColorOnDestroy = GemColor.NoColor;
                gem.TypeOnDestroy = GemTypes.Nothing;

                // The copy is taken after the destroy colour and type are cleared, so the queued
                // gem carries those cleared values plus the gem's other properties from before it
                // became a thief.
                Gem clone = new Gem();
                clone.CopyProperties(gem);
                gc.ToSpwanQueue.Enqueue(clone);

                // A colourless gem gets a random colour here; a scripted colour below may replace
                // it.
                if (gem.GColor == GemColor.NoColor)
                {
                    BoardGemGenerator.SetRandomColorToGem(gem, gc.SwapColors, gc.CurLevelSettings.ColorPercents);
                }

                gem.GType = GemTypes.Thief;
                gem.ThiefMove = true;

                // Whether the gem had a running timer is passed to the view before the timer is
                // cleared.
                bool destroyOnLastest = gem.Timer > 0;

                gem.Timer = 0;

                gc._lastSpawnT = (int) gc.CurrentTurn;

                // The level's first thieves take their colours from ListFirstButterflys in order.
                // _thiefSpawns counts how many have been used and is shared with
                // CheckBoardForThiefView.
                if (gc.CurLevelSettings.ListFirstButterflys.Count > gc._thiefSpawns)
                {
                    gem.GColor = gc.CurLevelSettings.ListFirstButterflys[gc._thiefSpawns].GColor;
                    gc._thiefSpawns++;
                }

                if (gc.GenerateVisual)
                {
                    BoardVisualController.Instance.CreateThief(gem, gem.GetViewName(false), destroyOnLastest);
                }
            }

            return spawned;
        }

        /// <summary>
        /// Переместить сдвиг
        /// </summary>
        /// <param name="boardGem"></param>
        /// <param name="boardTiles"></param>
        /// <param name="thief"></param>
        /// <param name="generateVisual"></param>
        private static void MoveButterFly(Gem[,] boardGem, Tile[,] boardTiles, Gem thief, bool generateVisual)
        {
            Tile tl = boardTiles[thief.X, thief.Y];
            // A thief on a start tile with no onward link has nowhere to go, so it becomes a base
            // gem in place.
            if (!tl.ConnectedFirst.IsValid && tl.IsStart)
            {
                ButterflyToGem(boardGem, new[] {thief.X, thief.Y}, generateVisual);
                return;
            }
            // Other connection types leave the thief where it is; CheckGemForButterflyMove lets
            // only these two through.
            switch (tl.ConnectedFirst.ConnectionType)
            {
                case ConnectionTilesType.SimpleFall:
                    ButterflySwap(boardGem, new[] {thief.X, thief.Y},
                        new[] {tl.ConnectedFirst.Coords.X, tl.ConnectedFirst.Coords.Y}, generateVisual);
                    break;
                case ConnectionTilesType.FallFromTeleport:
                    ButterflyToGem(boardGem, new[] {thief.X, thief.Y}, generateVisual);
                    break;
            }
        }

        /// <summary>
        /// Сдвиг на месте в камень
        /// </summary>
        /// <param name="bg"></param>
        /// <param name="p1"></param>
        /// <param name="generateVisual"></param>
        private static void ButterflyToGem(Gem[,] bg, int[] p1, bool generateVisual)
        {
            Gem ga = bg[p1[0], p1[1]];
            ga.GType = GemTypes.Base;

            if (!generateVisual)
            {
                return;
            }

            BoardVisualController.Instance.CreateSpecialGem(ga, ga.GetViewName(false));
            BoardVisualController.Instance.StartAnimations();
        }

        /// <summary>
        /// Передвижение сдвига на один из камней
        /// </summary>
        /// <param name="bg"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <param name="generateVisual"></param>
        private static void ButterflySwap(Gem[,] bg, int[] p1, int[] p2, bool generateVisual)
        {
            Gem ga = bg[p1[0], p1[1]];
            Gem gb = bg[p2[0], p2[1]];
            ga.Swap(gb);
            if (generateVisual)
            {
                BoardVisualController.Instance.AddButterflySwipeAnimation(p1, p2);
                BoardVisualController.Instance.StartAnimations();
                BoardVisualController.Instance.Swap(ga, gb);
            }

            ga.MarkAsPlayerMove = true;
            gb.MarkAsPlayerMove = true;
        }

        /// <summary>
        /// Получить камень для сдвига
        /// </summary>
        /// <param name="gc"></param>
        /// <returns></returns>
        private static Gem GetGemToButterflySpawn(GameController gc)
        {
            // _thiefGems is a scratch list on the controller, rebuilt on every call. A coordinate
            // listed twice in LevelButterflys adds its gem twice, doubling its chance of being
            // picked.
            gc._thiefGems.Clear();
            foreach (CoordinatsPair coord in gc.CurLevelSettings.LevelButterflys)
            {
                if (gc.CurrentBoard[coord.X, coord.Y].GType == GemTypes.Thief)
                {
                    continue;
                }
                gc._thiefGems.Add(gc.CurrentBoard[coord.X, coord.Y]);
            }
            if (gc._thiefGems.Count <= 0)
            {
                return null;
            }

            return gc._thiefGems[EcRandom.Range(0, gc._thiefGems.Count)];
        }

        /// <summary>
        /// Проверить доску на сдвиги
        /// </summary>
        /// <param name="gc"></param>
        public static void CheckBoardForThiefView(GameController gc)
        {
            if (gc.CurLevelSettings.LevelButterflys.Count == 0)
            {
                return;
            }
            if (gc.InEditMode)
            {
                for (int i = 0; i < gc.CurLevelSettings.LevelButterflys.Count; i++)
                {
                    CoordinatsPair cor = gc.CurLevelSettings.LevelButterflys[i];
                    gc.CurrentBoard[cor.X, cor.Y].GType = GemTypes.Thief;
                }
            }
            else
            {
                // Same due-turn test as the old spawn logic, without the UseNewLogic branch.
                bool spawn = ((int) gc.CurrentTurn - gc.CurLevelSettings.ButterflySpawnRate.SpawnFirstTurn) %
                             gc.CurLevelSettings.ButterflySpawnRate.SpawnRateTurns == 0 &&
                             !((int) gc.CurrentTurn - gc.CurLevelSettings.ButterflySpawnRate.SpawnFirstTurn < 0);

                List<int> randomIndexes = new List<int>();

                for (int i = 0; i < gc.CurLevelSettings.LevelButterflys.Count; i++)
                {
                    randomIndexes.Add(i);
                }
                // Shuffled indexes pick a random subset: when spawning, the first SpawnCount
                // shuffled cells become thieves, and every other configured cell is reset to Base.
                SelriRex.CollectionHelpers.ShuffleList(randomIndexes);

                for (int i = 0; i < gc.CurLevelSettings.LevelButterflys.Count; i++)
                {
                    CoordinatsPair cor = gc.CurLevelSettings.LevelButterflys[randomIndexes[i]];
                    if (spawn && i < gc.CurLevelSettings.ButterflySpawnRate.SpawnCount)
                    {
                        gc.CurrentBoard[cor.X, cor.Y].GType = GemTypes.Thief;
                        if (gc.CurLevelSettings.ListFirstButterflys.Count > gc._thiefSpawns)
                        {
                            gc.CurrentBoard[cor.X, cor.Y].GColor = gc.CurLevelSettings.ListFirstButterflys[gc._thiefSpawns].GColor;
                            gc._thiefSpawns++;
                        }
                    }
                    else
                    {
                        gc.CurrentBoard[cor.X, cor.Y].GType = GemTypes.Base;
                    }
                }
            }
        }

        /// <summary>
        /// Проверить доску на сдвиг с передвижением
        /// </summary>
        /// <param name="boardGems"></param>
        /// <param name="boardTiles"></param>
        /// <returns></returns>
        private static Gem CheckBoardForButterflyWithMove(Gem[,] boardGems, Tile[,] boardTiles)
        {
            // Down-gravity tiles are scanned from index 0 upward, then up-gravity tiles from the
            // highest first index downward; each scan takes the first match.
            for (int i = 0; i < boardGems.GetLength(0); i++)
            {
                for (int j = 0; j < boardGems.GetLength(1); j++)
                {
                    Gem gem = boardGems[i, j];
                    if (!CheckGemForButterflyMove(boardGems, boardTiles, gem, Direct.Down))
                    {
                        continue;
                    }
                    return gem;
                }
            }

            for (int i = boardGems.GetLength(0) - 1; i >= 0; i--)
            {
                for (int j = 0; j < boardGems.GetLength(1); j++)
                {
                    Gem gem = boardGems[i, j];
                    if (!CheckGemForButterflyMove(boardGems, boardTiles, gem, Direct.Up))
                    {
                        continue;
                    }
                    return gem;
                }
            }
            return null;
        }

        /// <summary>
        /// Провернить камень на сдвиг
        /// </summary>
        /// <param name="boardGems"></param>
        /// <param name="boardTiles"></param>
        /// <param name="gem"></param>
        /// <param name="gravDirect"></param>
        /// <returns></returns>
        private static bool CheckGemForButterflyMove(Gem[,] boardGems, Tile[,] boardTiles, Gem gem,
            Direct gravDirect = Direct.Down)
        {
            if (!gem.IsThiefWithMove())
            {
                return false;
            }
            Tile tile = boardTiles[gem.X, gem.Y];
            if (tile.GravityDirection != gravDirect)
            {
                return false;
            }
            
            // Side effect: every thief that passes the type and gravity checks gets ThiefMove set,
            // even if a later check returns false.
            gem.ThiefMove = true;

            if (!tile.IsSwapable())
            {
                return false;
            }

            // With no link the thief can move only on a start tile, where MoveButterFly turns it
            // into a gem.
            if (!tile.ConnectedFirst.IsValid)
            {
                return tile.IsStart;
            }

            Tile secondTile = BoardMathController.GetTileByCoords(boardTiles, tile.ConnectedFirst.Coords.X,
                tile.ConnectedFirst.Coords.Y);

            if (!secondTile.IsSwapable())
            {
                return false;
            }

            // The target cell must be swappable and hold a gem that can be flown over, and only
            // plain falls or teleport falls count as moves.
            if (!boardGems[secondTile.X, secondTile.Y].IsFlyMovable())
            {
                return false;
            }

            switch (tile.ConnectedFirst.ConnectionType)
            {
                case ConnectionTilesType.SimpleFall:
                case ConnectionTilesType.FallFromTeleport:
                    return true;
                default:
                    return false;
            }
        }
    }
}
