/*
 * Moves gems around closed loops of auto-mover tiles, one loop per type in Tile.AutoMoverTypes.
 * AutoMoverConnect builds a loop from the board's shape: it walks from a starting tile to adjacent
 * or edge-wrapped tiles of the same type and writes each tile's AutoMoveConnectX/Y.
 * AutoMoverConnect2 builds it from numbering instead: it renumbers the tiles by AutoMoverOrderNum
 * and links each one to the next, closing the ring. At run time the tile numbered 1 is the start,
 * and every gem in the loop is shifted one link forward. GetNameAutoMoveTile reads the same
 * numbering to pick each tile's background layer from its loop neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Автомувер
    /// </summary>
    public class BoardAutoMover
    {
        /// <summary>
        /// Сдвинуть автомувер
        /// </summary>
        /// <param name="gc"></param>
        /// <returns></returns>
        public static bool AutoMoveTilesRun(GameController gc)
        {
            // No shift in the win or recipe-done phases, or while IsAutoMoveRunned is already set;
            // a second call returns false as long as that flag stays set.
            if (gc.InWinPhase || gc.InRecipeDone || gc.IsAutoMoveRunned)
            {
                return false;
            }

	        // The flag is set before the shift, even when the board overload then finds no loop
	        // and returns false.
	        gc.IsAutoMoveRunned = true;
            return AutoMoveTilesRun(gc.CurrentBoard, gc.CurTiles, gc.GenerateVisual);
        }

        /// <summary>
        /// Сортировка по порядку передвижения
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int SortBytileAutoMover(Tile a, Tile b)
        {
            // Ascending comparison by AutoMoverOrderNum for List.Sort. Ties return 0, and
            // List.Sort is not stable, so tiles with equal numbers may end up in any relative
            // order.
            if (a.AutoMoverOrderNum < b.AutoMoverOrderNum) {
                return -1;
            }
            if (a.AutoMoverOrderNum > b.AutoMoverOrderNum) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Сортировка по порядку передвижения
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private static int SortBytileAutoMover(TileMono a, TileMono b)
        {
            // Same ascending order as the Tile overload, read through each view's LogicTile, so
            // views sort exactly like their logic tiles.
            if (a.LogicTile.AutoMoverOrderNum < b.LogicTile.AutoMoverOrderNum) {
                return -1;
            }
            if (a.LogicTile.AutoMoverOrderNum > b.LogicTile.AutoMoverOrderNum) {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Генерирование порядка передвижения от первого до последнего
        /// </summary>
        /// <param name="board"></param>
        public static void AutoMoverConnect2(Tile[,] board)
        {
            // Each auto-mover type forms its own ring; types with no tiles on the board are
            // skipped.
            foreach (TileTypes amt in Tile.AutoMoverTypes) {
                List<Tile> aml = FindAllAutoMover(board, amt);
                if (aml.Count < 1) {
                    continue;
                }
                // Sorting relies on the AutoMoverOrderNum values already on the tiles, and the
                // loop below only compacts them to 1..n. Example: numbers 5, 2, 9 become 1, 2, 3
                // in that sorted order.
                aml.Sort(SortBytileAutoMover);

                for (int i = 0; i < aml.Count; i++) {
                    Tile tile1 = aml[i];
                    tile1.AutoMoverOrderNum = i + 1;
                    int nextIndex = i + 1;
                    // The last tile links back to the first, closing the ring; with a single tile
                    // nextIndex wraps to 0 and the tile links to itself.
                    if (nextIndex >= aml.Count)
                    {
                        nextIndex = 0;
                    }
                    tile1.AutoMoveConnectX = aml[nextIndex].X;
                    tile1.AutoMoveConnectY = aml[nextIndex].Y;
                }
            }
        }

        /// <summary>
        /// Найти все автомувер по типу
        /// </summary>
        /// <param name="board"></param>
        /// <param name="ttype"></param>
        /// <returns></returns>
        private static List<Tile> FindAllAutoMover(Tile[,] board, TileTypes ttype)
        {
            List<Tile> amList = new List<Tile>();
            // foreach over a 2D array advances the last index fastest, so tiles are collected in
            // [0,0], [0,1], ... order; an empty list means the type is absent.
            foreach (Tile tile in board)
            {
                if (tile.TileType == ttype)
                {
                    amList.Add(tile);
                }
            }
            return amList;
        }

        /// <summary>
        /// Найти все автомувер по типу
        /// </summary>
        /// <param name="board"></param>
        /// <param name="ttype"></param>
        /// <returns></returns>
        private static List<TileMono> FindAllAutoMover(TileMono[,] board, TileTypes ttype)
        {
            List<TileMono> amList = new List<TileMono>();
            foreach (TileMono tile in board)
            {
                if (tile.LogicTile.TileType == ttype)
                {
                    amList.Add(tile);
                }
            }
            return amList;
        }

        /// <summary>
        /// Высчитать номер автомувера
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public static int GetCurAutoMover(Tile[,] board, Tile t)
        {
            // Starts at 1 and adds one for every other tile of t's type, skipping t itself by
            // reference and any tile sharing its coordinates. Example: with three other tiles of
            // that type on the board the result is 4.
            var num = 1;
            foreach (Tile tile in board)
            {
                if (tile.TileType == t.TileType)
                {
                    if (tile == t) {
                        continue;
                    }
                    if (t.X != tile.X || t.Y != tile.Y)
                        num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Генерирование порядка передвижения
        /// </summary>
        /// <param name="board"></param>
        public static void AutoMoverConnect(Tile[,] board)
        {
            // Builds each ring from geometry rather than numbering: from a start tile it
            // repeatedly picks an unused same-type neighbour and links to it.
            foreach (TileTypes amt in Tile.AutoMoverTypes)
            {
                // Clockwise types start at the first matching tile in forward scan order, others
                // at the last one; a type with no tile is skipped.
                Tile tfm = FindFirstAutoMove(board, amt);
                if (tfm == null)
                {
                    continue;
                }
                Tile amt_finded = tfm;
                int sadness_counter = 0;
                // Tiles already chosen as link targets. The start tile is not in it at first, so
                // the walk can come back to it and close the ring.
                List<Tile> existen = new List<Tile>();

                while (true)
                {
                    sadness_counter++;
                    Tile tempTile;
                    // The neighbour search order sets the direction of travel: clockwise types use
                    // one order, the rest use the mirrored one.
                    if (Tile.AutoMoverClockwise.Contains(amt))
                        tempTile = FindAutoMoveConnection(board, amt_finded, existen);
                    else
                        tempTile = FindAutoMoveConnection2(board, amt_finded, existen);

                    // At a dead end the current tile's link is not written and this type's walk
                    // stops.
                    if (tempTile == null)
                    {
                        Debug.Log("End on " + amt_finded);
                        break;
                    }

                    amt_finded.AutoMoveConnectX = tempTile.X;
                    amt_finded.AutoMoveConnectY = tempTile.Y;
                    existen.Add(tempTile);
                    // Hard cap: the walk stops after its 82nd link even if it never returned to
                    // the start.
                    if (sadness_counter > 81)
                    {
                        break;
                    }
                    amt_finded = tempTile;
                    // The walk ends on returning to the start tile; otherwise it continues from
                    // the tile just linked.
                    if (amt_finded != tfm)
                    {
                        continue;
                    }
                    Debug.Log("End loop");
                    break;
                }
            }
        }

        /// <summary>
        /// Найти первый автомувер
        /// </summary>
        /// <param name="board"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static Tile FindFirstAutoMove(Tile[,] board, TileTypes type)
        {
            // Clockwise types scan forward from [0,0], others backward from the highest indices,
            // so the two directions start from opposite corners; null when the type is absent.
            if (Tile.AutoMoverClockwise.Contains(type))
            {
                for (int index1 = 0; index1 < board.GetLength(0); ++index1)
                {
                    for (int index2 = 0; index2 < board.GetLength(1); ++index2)
                    {
                        Tile tile = board[index1, index2];
                        if (tile.TileType == type)
                            return tile;
                    }
                }
                return null;
            }
            for (int index1 = board.GetLength(0) - 1; index1 >= 0; --index1)
            {
                for (int index2 = board.GetLength(1) - 1; index2 >= 0; --index2)
                {
                    Tile tile = board[index1, index2];
                    if (tile.TileType == type)
                        return tile;
                }
            }
            return null;
        }


        /// <summary>
        /// Найти автомувер для перемещения
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <param name="tiles"></param>
        /// <returns></returns>
        private static Tile FindAutoMoveConnection(Tile[,] board, Tile t, List<Tile> tiles)
        {
            Tile temp1 = null;

            // Candidates are tried in the fixed order (x, y+1), (x+1, y), (x, y-1), (x-1, y), and
            // the first acceptable one wins, which sets the walk's turning preference.
            temp1 = CheckConnection(board, t, tiles, t.X, t.Y + 1);
            if (temp1 != null)
            {
                return temp1;
            }
            temp1 = CheckConnection(board, t, tiles, t.X + 1, t.Y);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnection(board, t, tiles, t.X, t.Y - 1);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnection(board, t, tiles, t.X - 1, t.Y);
            if (temp1 != null) {
                return temp1;
            }

            // Wrapped positions are tried only when no in-board neighbour fits, and only in the +y
            // and +x directions; IsAutoMoveConnectTp rejects positions inside the board.
            temp1 = CheckConnectionTp(board, t, tiles, t.X, t.Y + 1);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnectionTp(board, t, tiles, t.X + 1, t.Y);
            if (temp1 != null) {
                return temp1;
            }

            return null;
        }

        /// <summary>
        /// ТП в обратную сторону
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <param name="tiles"></param>
        /// <returns></returns>
        private static Tile FindAutoMoveConnection2(Tile[,] board, Tile t, List<Tile> tiles)
        {
            Tile temp1 = null;

            // Mirror of FindAutoMoveConnection: neighbours are tried as (x, y-1), (x-1, y), (x,
            // y+1), (x+1, y), then wrap-around only in the -y and -x directions.
            temp1 = CheckConnection(board, t, tiles, t.X, t.Y - 1);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnection(board, t, tiles, t.X - 1, t.Y);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnection(board, t, tiles, t.X, t.Y + 1);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnection(board, t, tiles, t.X + 1, t.Y);
            if (temp1 != null) {
                return temp1;
            }

            temp1 = CheckConnectionTp(board, t, tiles, t.X, t.Y - 1);
            if (temp1 != null) {
                return temp1;
            }
            temp1 = CheckConnectionTp(board, t, tiles, t.X - 1, t.Y);
            if (temp1 != null) {
                return temp1;
            }
            return null;
        }

        /// <summary>
        /// Проверить на первый автомувер
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static Tile IsAutoMoveConnect(Tile[,] board, Tile t, int x, int y)
        {
            // Off-board coordinates or a tile of another type give null, so callers can probe
            // neighbours without their own bounds checks.
            if (x < 0 || y < 0 || x >= board.GetLength(0) || y >= board.GetLength(1))
            {
                return null;
            }
            if (board[x, y].TileType != t.TileType) {
                return null;
            }
            return board[x, y];
        }

        /// <summary>
        /// Проверить на первый автомувер
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <param name="tiles"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static Tile CheckConnection(Tile[,] board, Tile t, List<Tile> tiles, int x, int y)
        {
            Tile temp1 = IsAutoMoveConnect(board, t, x, y);
            // A candidate is accepted only if it is not already a link target and either has no
            // link (-1, -1) or links to a tile other than t. This stops two tiles from pointing at
            // each other: once A links to B, B cannot take A back.
            if (temp1 != null && !tiles.Contains(temp1))
            {
                if (temp1.AutoMoveConnectX == -1 && temp1.AutoMoveConnectY == -1)
                {
                    return temp1;
                }
                if (temp1.AutoMoveConnectX >= 0 && temp1.AutoMoveConnectY >= 0 && board[temp1.AutoMoveConnectX, temp1.AutoMoveConnectY] != t)
                {
                    return temp1;
                }
            }
            return null;
        }

        /// <summary>
        /// Проверить на первый автомувер тп
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static Tile IsAutoMoveConnectTp(Tile[,] board, Tile t, int x, int y)
        {
            // Only positions just outside the board count, and each out-of-range coordinate wraps
            // to the opposite edge. Example: on a board 8 long in the first dimension, x = 8
            // becomes 0 and x = -1 becomes 7. Any in-board position returns null.
            if (x < 0 || y < 0 || (x >= board.GetLength(0) || y >= board.GetLength(1)))
            {
                if (x < 0) {
                    x = board.GetLength(0) - 1;
                }
                if (y < 0) {
                    y = board.GetLength(1) - 1;
                }
                if (x >= board.GetLength(0)) {
                    x = 0;
                }
                if (y >= board.GetLength(1)) {
                    y = 0;
                }
            } else {
                return null;
            }
            if (board[x, y].TileType != t.TileType) {
                return null;
            }
            return board[x, y];
        }

        /// <summary>
        /// Проверить на первый автомувер тп
        /// </summary>
        /// <param name="board"></param>
        /// <param name="t"></param>
        /// <param name="tiles"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private static Tile CheckConnectionTp(Tile[,] board, Tile t, List<Tile> tiles, int x, int y)
        {
            Tile temp1 = IsAutoMoveConnectTp(board, t, x, y);
            // Same acceptance rules as CheckConnection, applied to the wrapped tile.
            if (temp1 != null && !tiles.Contains(temp1))
            {
                if (temp1.AutoMoveConnectX == -1 && temp1.AutoMoveConnectY == -1)
                {
                    return temp1;
                }
                if (temp1.AutoMoveConnectX >= 0 && temp1.AutoMoveConnectY >= 0 && board[temp1.AutoMoveConnectX, temp1.AutoMoveConnectY] != t)
                {
                    return temp1;
                }
            }
            return null;
        }

        /// <summary>
        /// Найти первый автомувер
        /// </summary>
        /// <param name="board"></param>
        /// <param name="ttype"></param>
        /// <returns></returns>
        private static Tile FindfirstAutoMover(Tile[,] board, TileTypes ttype)
        {
            // The loop's start is the tile whose AutoMoverOrderNum is 1; if none has it, null is
            // returned and the caller skips the type.
            foreach (Tile tile in board)
            {
                if (tile.TileType == ttype && tile.AutoMoverOrderNum == 1)
                {
                    return tile;
                }
            }
            return null;
        }
        
        /// <summary>
        /// Сдвинуть автомувер
        /// </summary>
        /// <param name="gboard"></param>
        /// <param name="tboard"></param>
        /// <param name="generateVisual"></param>
        /// <returns></returns>
        public static bool AutoMoveTilesRun(Gem[,] gboard, Tile[,] tboard, bool generateVisual)
        {
            // Becomes true once any type has a start tile.
            bool result = false;
            foreach (TileTypes amt in Tile.AutoMoverTypes)
            {
                Tile tfm = FindfirstAutoMover(tboard, amt);
                if (tfm == null)
                {
                    continue;
                }
                result = true;
                Tile amt_finded = tfm;
                // nt is a scratch gem, and t, the gem object at the start tile, doubles as the
                // carry that holds the gem being pushed on.
                Gem nt = new Gem();
                Gem t = gboard[amt_finded.X, amt_finded.Y];
                int sadness_counter = 0;

                GemMono movingMono = null;
                if (generateVisual)
                {
                    // The start cell's view is fetched once, then passed through each AddAutoMove
                    // call, which returns the view for the next step; pos is carried between calls
                    // by ref.
                    movingMono = (GemMono)BoardVisualController.Instance.GetGemByCoords(new[] { amt_finded.X, amt_finded.Y });
                }

                Vector2 pos = Vector2.zero;

                while (true)
                {
                    sadness_counter++;
                    if (amt_finded == null)
                    {
                        return false;
                    }
                        

                    // Each step saves the next cell's content in nt, writes the carry into that
                    // cell, and makes nt the new carry. Trace for ring A→B→C→A holding a, b, c:
                    // step 1 sets B=a with carry b; step 2 sets C=b with carry c; step 3 writes c
                    // into A itself. Result: A=c, B=a, C=b, so every gem moves one link forward.
                    Gem temp = gboard[amt_finded.AutoMoveConnectX, amt_finded.AutoMoveConnectY];
                    nt.CopyProperties(temp);
                    temp.CopyProperties(t);
                    if (generateVisual)
                    {
                        movingMono = BoardVisualController.Instance.AddAutoMove(gboard, amt_finded.X, amt_finded.Y, amt_finded.AutoMoveConnectX, amt_finded.AutoMoveConnectY, movingMono, temp, ref pos);
                    }

                    amt_finded = tboard[amt_finded.AutoMoveConnectX, amt_finded.AutoMoveConnectY];
                    t.CopyProperties(nt);
                    // Stops back at the start tile, or after 82 steps as a hard cap.
                    if (amt_finded == tfm)
                    {
                        break;
                    }
                    if (sadness_counter > 81)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Получить название для подложка, стрелки...
        /// </summary>
        /// <param name="boardmono"></param>
        public static void GetNameAutoMoveTile(TileMono[,] boardmono)
        {
            // Each tile's layer depends on its predecessor and successor in AutoMoverOrderNum
            // order, with the ring wrapping at both ends.
            foreach (TileTypes amt in Tile.AutoMoverTypes)
            {
                List<TileMono> aml = FindAllAutoMover(boardmono, amt);
                if (aml.Count < 1) {
                    continue;
                }
                aml.Sort(SortBytileAutoMover);

                for (int i = 0; i < aml.Count; i++) {
                    // не тупо последний автомувер, потому запоминаем всех 3х
                    int nextIndex = i + 1;
                    if (nextIndex == aml.Count) {
                        nextIndex = 0;
                    }
                    int lastIndex = i - 1;
                    if (lastIndex == -1) {
                        lastIndex = aml.Count - 1;
                    }
                    Tile last = aml[lastIndex].LogicTile;
                    Tile next = aml[nextIndex].LogicTile;
                    Tile cur = aml[i].LogicTile;
                    // Later matching rules override earlier ones, and with no match the horizontal
                    // default stays. The four corner names each match one neighbour at X±1 and the
                    // other at Y±1, in either order. Example: cur (3,3), last (2,3), next (3,4)
                    // gives water_bl_cbr.
                    string layerName = "water_horiz";

                     if (cur.X == last.X && cur.X == next.X) {
                         layerName = "water_horiz";
                     }
                     // With one tile in the ring, last and next are the tile itself, so both the X
                     // and Y tests pass and water_vert wins because it is checked later.
                     if (cur.Y == last.Y && cur.Y == next.Y) {
                         layerName = "water_vert";
                     }
                     if ((cur.X - 1 == last.X && cur.Y == last.Y && cur.X == next.X && cur.Y + 1 == next.Y) ||
                         (cur.X - 1 == next.X && cur.Y == next.Y && cur.X == last.X && cur.Y + 1 == last.Y)) {
                         layerName = "water_bl_cbr";
                     }
                     if ((cur.X - 1 == last.X && cur.Y == last.Y && cur.X == next.X && cur.Y - 1 == next.Y) ||
                         (cur.X - 1 == next.X && cur.Y == next.Y && cur.X == last.X && cur.Y - 1 == last.Y)) {
                         layerName = "water_br_cbl";
                     }
                     if ((cur.X + 1 == last.X && cur.Y == last.Y && cur.X == next.X && cur.Y + 1 == next.Y) ||
                         (cur.X + 1 == next.X && cur.Y == next.Y && cur.X == last.X && cur.Y + 1 == last.Y)) {
                         layerName = "water_tl_cbr";
                     }
                     if ((cur.X + 1 == last.X && cur.Y == last.Y && cur.X == next.X && cur.Y - 1 == next.Y) ||
                         (cur.X + 1 == next.X && cur.Y == next.Y && cur.X == last.X && cur.Y - 1 == last.Y)) {
                         layerName = "water_tr_cbl";
                     }
                     aml[i].SetBgLayer1(layerName);
                }
            }
        }
    }
}
