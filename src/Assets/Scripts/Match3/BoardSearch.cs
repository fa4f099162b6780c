/*
 * Scans a gem board with small 0/1 masks to find possible moves and existing line shapes, and
 * gathers nearby gems for area effects. FindSubmatrix slides one move mask over every position
 * where it fits and reports the placements that work for a given color. FindAllPatterns does the
 * same for whatever color a position holds, and BaseFindAlgV2 runs it through the cached shape
 * lists from longest to shortest. The MarkAsInSearch flag links these searches: once a
 * higher-priority shape claims a gem, later searches skip it, and nothing in this class clears the
 * flag. GetNeighbors does not use the masks; it filters cells in a square around a point, clipped
 * to the board.
 */
using SelriRex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
public static class BoardSearch
{
    /// <summary>
    /// Slides mm.Matrix over every top-left position (i, j) where the whole mask fits. A position
    /// matches when each 1 in the mask sits on a gem of gColor and both cells named by
    /// CoordSwapGems hold swappable gems. CoordSwapGems must therefore have two rows of offsets,
    /// which only the MoveMatrixs entries have. With all false the search stops at the first match;
    /// otherwise every match is returned. An empty list means no move of that color exists.
    /// </summary>
    public static List<MatchPoint> FindSubmatrix(Gem[,] matrix, MoveMatrix mm, GemColor gColor, bool all = false)
    {
        var result = new List<MatchPoint>();

        int rows = matrix.GetLength(0);
        int cols = matrix.GetLength(1);

        int smallRows = mm.Matrix.GetLength(0);
        int smallCols = mm.Matrix.GetLength(1);

        // The bounds are inclusive so that the mask stays on the board: an 8x8 board and a 2x4
        // mask give i from 0 to 6 and j from 0 to 4, which is 35 positions.
        for (int i = 0; i <= rows - smallRows; i++)
        {
            for (int j = 0; j <= cols - smallCols; j++)
            {
                bool isMatch = true;

                //If the masks are mismatch
                for (int v = 0; v < smallRows; v++)
                {
                    for (int w = 0; w < smallCols; w++)
                    {
                        // Cells marked 0 are not checked, so the gap cell that receives the moved
                        // gem may hold any color.
                        if ((mm.Matrix[v, w] == 1) && (matrix[i + v, j + w].GColor != gColor))
                        {
                            isMatch = false;
                            break;
                        }
                    }
                    if (isMatch == false) break;
                }

                //If gem has a lock or cover
                if (matrix[i + (int)mm.CoordSwapGems[0, 0], j + (int)mm.CoordSwapGems[0, 1]].IsSwapable() == false) isMatch = false;
                if (matrix[i + (int)mm.CoordSwapGems[1, 0], j + (int)mm.CoordSwapGems[1, 1]].IsSwapable() == false) isMatch = false;

                // On the board, the cells to exchange are (i, j) plus each CoordSwapGems row; the
                // pattern's score travels with the match.
                if (isMatch)
                {
                    var s = new MatchPoint(i, j, mm.CoordSwapGems, mm.Score);
                    result.Add(s);
                    if (all == false) return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Search all pattern in matrix, and found 3 - 4 - 5 row and Cross pattern
    /// </summary>
    /// <param name="matrix">Board</param>
    /// <param name="mm">Find pattern</param>
    public static List<Gem> FindAllPatterns(Gem[,] matrix, MoveMatrix mm, bool markAsInSearch = false)
    {
        // No color is given here. The first 1 in the mask, read row by row, fixes the color for
        // that position, and every other 1 must match it and must not already carry
        // MarkAsInSearch. Each match adds a single gem, the one at the first CoordSwapGems row, so
        // the result counts shapes rather than their cells.
        int rows = matrix.GetLength(0);
        int cols = matrix.GetLength(1);

        int smallRows = mm.Matrix.GetLength(0);
        int smallCols = mm.Matrix.GetLength(1);

        var layerList = new List<Gem>();
        var res = new List<Gem>();

        GemColor prewGemColor = GemColor.RandomColor;

        for (int i = 0; i <= rows - smallRows; i++)
        {
            for (int j = 0; j <= cols - smallCols; j++)
            {
                bool isMatch = true;
                // Holds only the gems of the current position, so a partial match from an earlier
                // position is never marked.
                layerList.Clear();

                bool isFirstFind = false;

                //If gem found. Save all 
                for (int v = 0; v < smallRows; v++)
                {
                    for (int w = 0; w < smallCols; w++)
                    {
                        if (mm.Matrix[v, w] == 0)
                            continue;
                        if (isFirstFind == false)
                        {
                            isFirstFind = true;
                            // A colorless cell cannot start a shape, so the position fails at once
                            // instead of matching a run of colorless cells.
                            if (matrix[i + v, j + w].GColor == GemColor.NoColor)
                            {
                                isMatch = false;
                                break;
                            }
                            prewGemColor = matrix[i + v, j + w].GColor;
                        }

                        // A gem claimed by an earlier match fails the whole position. With marking
                        // on, overlapping windows count once: in a horizontal run of four
                        // same-colored gems, the three-in-row mask matches at the first window and
                        // marks three gems. The next window then fails because its cells are
                        // marked.
                        if ((matrix[i + v, j + w].GColor != prewGemColor) || matrix[i + v, j + w].MarkAsInSearch == true)
                        {
                            isMatch = false;
                            break;
                        }

                        layerList.Add(matrix[i + v, j + w]);
                    }
                    if (isMatch == false) break;
                }

                if (isMatch)
                {
                    // Marking happens inside the scan, so later positions of the same pattern
                    // already see these flags.
                    if (markAsInSearch)
                    {
                        foreach (var gem in layerList)
                        {
                            gem.MarkAsInSearch = true;
                        }
                    }

                    // Only the first CoordSwapGems row is read, so the one-row offsets in the
                    // Sequacne lists are enough here.
                    res.Add(matrix[i + (int)mm.CoordSwapGems[0, 0], j + (int)mm.CoordSwapGems[0, 1]]);
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Runs the shape lists in a fixed order: five in a row, corner, T, then three in a row, all
    /// sharing MarkAsInSearch. Each search marks the gems it uses, so a gem in a longer or bent
    /// shape is not counted again later. For example, a straight run of five yields one gem from
    /// the five-in-row search, and the three-in-row search then finds nothing on it. The result
    /// holds one representative gem per shape found.
    /// </summary>
    public static List<Gem> BaseFindAlgV2(Gem[,] board)
    {
        var possibleSlotsToDestroy = FindByPriority(board, SequacneFiveInRow);
        possibleSlotsToDestroy.AddRange(FindByPriority(board, SequacneCorner));
        possibleSlotsToDestroy.AddRange(FindByPriority(board, SequacneT));
        possibleSlotsToDestroy.AddRange(FindByPriority(board, SequacneThreeInRow));

        // In every cached shape the representative cell is a 1 in its mask, so it gets marked;
        // within one call the same gem cannot be returned twice.
        return possibleSlotsToDestroy;
    }


    /// <summary>
    /// Concatenates FindAllPatterns over each pattern in list order with marking on. An earlier
    /// pattern therefore takes any gems it shares with a later one.
    /// </summary>
    public static List<Gem> FindByPriority(Gem[,] board, List<MoveMatrix> patterns)
    {
        var result = new List<Gem>();

        foreach (var el in patterns)
        {
            result.AddRange(BoardSearch.FindAllPatterns(board, el, true));
        }

        return result;
    }

    #region Cache Patterns

    /// <summary>
    /// Horizontal and vertical five-cell lines, each represented by its fourth cell (offset 3 along
    /// the line).
    /// </summary>
    public static List<MoveMatrix> SequacneFiveInRow = new List<MoveMatrix>()
    {
            new MoveMatrix(){
                Matrix = new int[,]{ {1,1,1,1,1}},
                CoordSwapGems = new int[,] { { 0, 3 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{ {1},{1},{1},{1},{1} },
                CoordSwapGems = new int[,] { { 3, 0 } }
            },
    };

    /// <summary>
    /// Three-cell lines in both directions, each represented by its middle cell.
    /// </summary>
    public static List<MoveMatrix> SequacneThreeInRow = new List<MoveMatrix>()
    {
            new MoveMatrix(){
                Matrix = new int[,]{ {1,1,1} },
                CoordSwapGems = new int[,] { { 0,1 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{ {1},{1},{1} },
                CoordSwapGems = new int[,] { { 1,0 } }
            },
    };

    /// <summary>
    /// The four 3x3 L shapes, each made of two three-cell arms joined at one end; the
    /// representative is that shared corner.
    /// </summary>
    public static List<MoveMatrix> SequacneCorner = new List<MoveMatrix>()
    {
            new MoveMatrix(){
                Matrix = new int[,]{
                      {1,1,1},
                      {1,0,0},
                      {1,0,0}},
                CoordSwapGems = new int[,] { { 0, 0 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                      {0,0,1},
                      {0,0,1},
                      {1,1,1}},
                CoordSwapGems = new int[,] { { 2, 2 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                      {1,1,1},
                      {0,0,1},
                      {0,0,1}},
                CoordSwapGems = new int[,] { { 0, 2 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                      {1,0,0},
                      {1,0,0},
                      {1,1,1}},
                CoordSwapGems = new int[,] { { 2, 0 } }
            }
    };

    /// <summary>
    /// The four T shapes: a three-cell bar with a two-cell stem from its middle. The representative
    /// is the cell where the stem meets the bar.
    /// </summary>
    public static List<MoveMatrix> SequacneT = new List<MoveMatrix>()
    {
            new MoveMatrix(){
                Matrix = new int[,]{
                      {1,1,1},
                      {0,1,0},
                      {0,1,0}},
                CoordSwapGems = new int[,] { { 0, 1 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                      {0,1,0},
                      {0,1,0},
                      {1,1,1}},
                CoordSwapGems = new int[,] { { 2, 1 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                      {1,0,0},
                      {1,1,1},
                      {1,0,0}},
                CoordSwapGems = new int[,] { { 1, 0 } }
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                      {0,0,1},
                      {1,1,1},
                      {0,0,1}},
                CoordSwapGems = new int[,] { { 1, 2 } }
            }
    };

    /// <summary>
    /// Move patterns with two swap offsets each. The 1 cells must share one color, and exchanging
    /// the two CoordSwapGems cells lines them up. Entries with Score 5 produce a line of four and
    /// those with Score 2 a line of three. FindSubmatrix checks them against real colors;
    /// BoardShuffle checks them against a 0/1 map of movable gems.
    /// </summary>
    public static List<MoveMatrix> MoveMatrixs = new List<MoveMatrix>()
    {
             new MoveMatrix(){
                // In this entry the 1s at (0,0), (0,2), (0,3) and (1,1) share a color. Swapping
                // (0,1) with (1,1) moves the lower gem into the gap and fills row 0 with four of
                // that color.
                Matrix = new int[,]{
                    {1,0,1,1},
                    {0,1,0,0}},
                    
                CoordSwapGems = new int[,] { { 0, 1 }, { 1, 1 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1,0,0},
                    {1,0,1,1}},
                CoordSwapGems = new int[,] { { 0, 1 }, {1, 1 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,1,0,1},
                    {0,0,1,0}},
                    
                CoordSwapGems = new int[,] { { 0, 2 }, {1, 2 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,0,1,0},
                    {1,1,0,1}},
                CoordSwapGems = new int[,] { { 0, 2 }, {1, 2 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1},
                    {1,0},
                    {0,1},
                    {0,1}},
                CoordSwapGems = new int[,] { { 1, 0 }, {1, 1 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0},
                    {0,1},
                    {1,0},
                    {1,0}},
                CoordSwapGems = new int[,] { { 1, 0 }, {1, 1 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0},
                    {1,0},
                    {0,1},
                    {1,0}},
                CoordSwapGems = new int[,] { { 2, 0 }, {2, 1 }},
                Score = 5
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1},
                    {0,1},
                    {1,0},
                    {0,1}},
                CoordSwapGems = new int[,] { { 2, 0 }, {2, 1 }},
                Score = 5
            },

            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0,1},
                    {0,1,0}},
                    
                CoordSwapGems = new int[,] { { 0, 1 }, { 1, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1,0},
                    {1,0,1}},
                CoordSwapGems = new int[,] { { 0, 1 }, {1, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,1,0},
                    {0,0,1}},
                    
                CoordSwapGems = new int[,] { { 0, 2 }, {1, 2 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,0,1},
                    {1,1,0}},
                CoordSwapGems = new int[,] { { 0, 2 }, {1, 2 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1,1},
                    {1,0,0}},
                CoordSwapGems = new int[,] { { 0, 0 }, {1, 0 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0,0},
                    {0,1,1}},
                CoordSwapGems = new int[,] { { 0, 0 }, {1, 0 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0,1,1}},
                CoordSwapGems = new int[,] { { 0, 0 }, {0, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,1,0,1}},
                CoordSwapGems = new int[,] { { 0, 2 }, {0, 3 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1},
                    {1,0},
                    {0,1}},
                CoordSwapGems = new int[,] { { 1, 0 }, {1, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0},
                    {0,1},
                    {1,0}},
                CoordSwapGems = new int[,] { { 1, 0 }, {1, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0},
                    {1,0},
                    {0,1}
                    },
                CoordSwapGems = new int[,] { { 2, 0 }, {2, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1},
                    {0,1},
                    {1,0}
                    },
                CoordSwapGems = new int[,] { { 2, 0 }, {2, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {0,1},
                    {1,0},
                    {1,0}
                    },
                CoordSwapGems = new int[,] { { 0, 0 }, {0, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1,0},
                    {0,1},
                    {0,1}
                    },
                CoordSwapGems = new int[,] { { 0, 0 }, {0, 1 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1},
                    {0},
                    {1},
                    {1}
                    },
                CoordSwapGems = new int[,] { { 0, 0 }, {1, 0 }},
                Score = 2
            },
            new MoveMatrix(){
                Matrix = new int[,]{
                    {1},
                    {1},
                    {0},
                    {1}
                    },
                CoordSwapGems = new int[,] { { 2, 0 }, {3, 0 }},
                Score = 2
            },
    };

    #endregion
        
    /// <summary>
    /// Collects the cells within depth steps of (x, y) on both indices that pass the shape filter
    /// and the optional filters; indestructible gems are always left out. The loop ranges are
    /// clipped to the board first, and the max bounds are exclusive. For x = 1, depth = 99 and a
    /// length of 8, minX = -1 and maxX = 7, so itemX covers 0 to 7. Passing depth 99 lets a caller
    /// cover a whole line or the whole board.
    /// </summary>
    public static List<Gem> GetNeighbors(Gem[,] bg, int x, int y, StructureSearch typeSearch, bool notMarkAsDestroy = false
            , int depth = 1, bool hasColor = false, GemColor someColor = GemColor.NoColor, HashSet<GemTypes> possibleTypes = null, bool returnNothing = true, bool notSelf = true)
    {
        var ret = new List<Gem>();

        var minX = x < depth ? -x : -depth;
        var maxX = x + depth >= bg.GetLength(0) ? bg.GetLength(0) - x : depth + 1;

        var minY = y < depth ? -y : -depth;
        var maxY = y + depth >= bg.GetLength(1) ? bg.GetLength(1) - y : depth + 1;

        for (int dx = minX; dx < maxX; ++dx)
        {
            for (int dy = minY; dy < maxY; ++dy)
            {
                // With notSelf false, the center cell is included and still goes through the
                // filters below.
                if (notSelf && dx == 0 && dy == 0)
                    continue;

                int itemX = x + dx;
                int itemY = y + dy;

                if (itemX >= bg.GetLength(0) || itemX < 0 || itemY < 0 || itemY >= bg.GetLength(1))
                {
                    continue;
                }

                var tmp = bg[itemX, itemY];

                // Col keeps cells with the same second index (dy = 0), and Row keeps cells with
                // the same first index (dx = 0). Cross keeps both lines through the center, Diag
                // keeps cells where |dx| equals |dy|, and Squad keeps the whole clipped square.
                switch (typeSearch)
                {
                    case StructureSearch.Col:
                        if (dy != 0) continue;
                        break;
                    case StructureSearch.Row:
                        if (dx != 0) continue;
                        break;
                    case StructureSearch.Squad:
                        break;
                    case StructureSearch.Cross:
                        if (itemX != x && itemY != y)
                            continue;
                        break;
                    case StructureSearch.Diag:
                        if (Mathf.Abs(dx) != Mathf.Abs(dy))
                            continue;
                        break;
                }


                if (notMarkAsDestroy && tmp.MarkAsDestoyed == true)
                    continue;

                // With hasColor set, colorless gems are always dropped. someColor narrows the
                // result further only when it is not NoColor, so hasColor with NoColor means any
                // colored gem.
                if (hasColor && tmp.GColor == GemColor.NoColor)
                    continue;

                if (hasColor && someColor != GemColor.NoColor && tmp.GColor != someColor)
                    continue;

                // A null possibleTypes means no type restriction.
                if (possibleTypes != null && possibleTypes.Contains(tmp.GType) == false)
                    continue;

                if (returnNothing == false && bg[itemX, itemY].GType == GemTypes.Nothing)
                    continue;

                if (tmp.IsIndestructible())
                    continue;

                ret.Add(bg[itemX, itemY]);
            }
        }

        return ret;
    }
}
}
