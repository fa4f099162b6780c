/*
 * Rearranges the movable gems of a board so that no line is ready to clear and at least one move
 * exists. The public ShuffleBoard overloads gather candidate gems, exchange them at random, and
 * then recolor any gem that would complete a line of three. If the move search finds no move
 * afterwards, GenerateTurnInBoard picks a move-shaped slot over movable cells and plants three
 * gems of one color there. If that creates a ready line, it reshuffles. Candidates must pass
 * Gem.IsShuffble and sit on a swappable tile; only the on-start path skips the tile check.
 */
using SelriRex;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
public class BoardShuffle
{
    public BoardShuffle() {}

    /// <summary>
    /// Gathers candidates with useSpecialGems false and the tile check on, then runs the common
    /// shuffle.
    /// </summary>
    public static bool ShuffleBoard(Gem[,] board, Tile[,] tb, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors) {
        var listShGems = FindAllShuffableGems(board, tb, false);

        return ShuffleBoard(board, tb, listShGems, colorsChance, swapColors);
    }

    /// <summary>
    /// Gathers every gem that passes IsShuffble(false) without looking at tiles, logs the count,
    /// then runs the common shuffle.
    /// </summary>
    public static bool ShuffleBoard_OnStart(Gem[,] board, Tile[,] tb, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors) {
        var listShGems = new List<Gem>();

        foreach (var g in board)
        {
            if (g.IsShuffble(false))
            {
                listShGems.Add(g);
            }
        }

        Debug.Log("Special shuffle! " + listShGems.Count);

        return ShuffleBoard(board, tb, listShGems, colorsChance, swapColors);
    }

    /// <summary>
    /// The order matters: the random exchange comes first, then the recolor pass removes the lines
    /// it created, then the move check runs. In debug builds, any line still ready to clear is
    /// reported and the method returns false before the move check; other builds skip that
    /// verification. It returns true when a move exists, or else passes on GenerateTurnInBoard's
    /// result.
    /// </summary>
    public static bool ShuffleBoard(Gem[,] board, Tile[,] tb, List<Gem> listShGems, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors)
    {
        ShuffleGems(listShGems);
        RemoveAutoDestroyFromBoard(board, listShGems, colorsChance, swapColors);

        if (Debug.isDebugBuild)
        {
            var listToDestroyCheck = BoardDestroy.TurnFindToDestroyV2(board);

            if (listToDestroyCheck != null && listToDestroyCheck.Count > 0)
            {
                BoardConvertCopyCreate.PrintBoardAll(board);
                Debug.Log(SelriRex.CollectionHelpers.ListToString(listToDestroyCheck, "\n"));
                Debug.LogError( "Shuffle not work correct");
                return false;
            }
        }
        //Search all moves. If no moves - regenerate new sctructure
        var moves = BoardMathController.FindAllMoves(board, tb);
        if (moves.Count == 0)
        {
            return GenerateTurnInBoard(board, tb, colorsChance, swapColors);
        }

        return true;
    }

    public static List<Gem> FindAllShuffableGems(Gem[,] board, Tile[,] tiles, bool useSpecialGems)
    {
        var listShGems = new List<Gem>();

        foreach (var g in board)
        {
            if (g.IsShuffble(useSpecialGems) && tiles[g.X, g.Y].IsSwapable() == true)
            {
                listShGems.Add(g);
            }
        }
        return listShGems;
    }



    /// <summary>
    /// Walks the list once and exchanges each gem, through Gem.Swap, with one chosen by
    /// EcRandom.Range(i, Count), in the Fisher–Yates manner.
    /// </summary>
    private static void ShuffleGems(List<Gem> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Swap(list[EcRandom.Range(i, list.Count)]);
        }
    }

    /// <summary>
    /// Gems are checked in list order against their current neighbors, so a gem recolored earlier
    /// is already seen by later checks. A gem whose color is in the excluded list gets a new color
    /// drawn with colorsChance and swapColors that avoids those colors.
    /// </summary>
    private static void RemoveAutoDestroyFromBoard(Gem[,] board, List<Gem> listShGems, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors)
    {
        foreach (var g in listShGems)
        {
            var notavailableColors = ColorsMayInteractive(g, board);
            if (notavailableColors.Contains(g.GColor))
            {
                BoardGemGenerator.SetGemColorWithExcludedAndSwapColors(g, notavailableColors, colorsChance, swapColors);
            }
        }
    }

    /// <summary>
    /// Lists the colors that would make a line of three through g. It checks the two gems on either
    /// side along each axis, and the two gems next to g in each of the four directions. For
    /// example, if the gems at X+1 and X+2 are both red, red is added. A color can appear more than
    /// once; off-board cells read as NoColor and never count.
    /// </summary>
    private static List<GemColor> ColorsMayInteractive(Gem g, Gem[,] board)
    {
        var notavailableColors = new List<GemColor>();

        var cl1 = CheckColorByCoord(board, g.X - 1, g.Y);
        var cr1 = CheckColorByCoord(board, g.X + 1, g.Y);
        if (cl1 == cr1 && cl1 != GemColor.NoColor)
        {
            notavailableColors.Add(cl1);
        }

        cl1 = CheckColorByCoord(board, g.X, g.Y - 1);
        cr1 = CheckColorByCoord(board, g.X, g.Y + 1);
        if (cl1 == cr1 && cl1 != GemColor.NoColor)
        {
            notavailableColors.Add(cl1);
        }

        cl1 = CheckColorByCoord(board, g.X, g.Y - 1);
        cr1 = CheckColorByCoord(board, g.X, g.Y - 2);
        if (cl1 == cr1 && cl1 != GemColor.NoColor)
        {
            notavailableColors.Add(cl1);
        }

        cl1 = CheckColorByCoord(board, g.X, g.Y + 1);
        cr1 = CheckColorByCoord(board, g.X, g.Y + 2);
        if (cl1 == cr1 && cl1 != GemColor.NoColor)
        {
            notavailableColors.Add(cl1);
        }

        cl1 = CheckColorByCoord(board, g.X + 1, g.Y);
        cr1 = CheckColorByCoord(board, g.X + 2, g.Y);
        if (cl1 == cr1 && cl1 != GemColor.NoColor)
        {
            notavailableColors.Add(cl1);
        }

        cl1 = CheckColorByCoord(board, g.X - 1, g.Y);
        cr1 = CheckColorByCoord(board, g.X - 2, g.Y);
        if (cl1 == cr1 && cl1 != GemColor.NoColor)
        {
            notavailableColors.Add(cl1);
        }

        return notavailableColors;
    }

    private static GemColor CheckColorByCoord(Gem[,] board, int x, int y)
    {
        if (x >= board.GetLength(0) || y >= board.GetLength(1) || x < 0 || y < 0)
            return GemColor.NoColor;

        return board[x, y].GColor;
    }

    ///When shuffle not found pairs to swap
    private static bool GenerateTurnInBoard(Gem[,] board, Tile[,] tb, int[] colorsChance, Dictionary<GemColor, GemColor> swapColors)
    {
        List<Gem> listShGems;
        // A slot is a move pattern whose cells all lie on movable gems. If none fit, the search is
        // repeated with special gems allowed, and the method throws only if that also finds none.
        var possibleSlotsToContinue = FindAllPossiblesSlotsToContinue(board, tb, out listShGems);
        
        //Uses not cool algorythm. But player deck can not be empty
        if (possibleSlotsToContinue.Count == 0)
        {
            possibleSlotsToContinue = FindAllPossiblesSlotsToContinue(board, tb, out listShGems, true);
            Debug.LogError("USED BAD ALGORITHM FORE SHUFFLE " + possibleSlotsToContinue.Count);
            BoardConvertCopyCreate.PrintBoardAll(board);
        }

        if (possibleSlotsToContinue.Count == 0)
        {
            throw new Exception("possibleSlotsToContinue 0");
        }

        // One slot is chosen at random, and its first three Pos entries are used as the board
        // coordinates that receive the planted gems.
        var element = possibleSlotsToContinue[EcRandom.Range(0, possibleSlotsToContinue.Count)];

        var g1 = board[element.Pos[0][0], element.Pos[0][1]];
        var g2 = board[element.Pos[1][0], element.Pos[1][1]];
        var g3 = board[element.Pos[2][0], element.Pos[2][1]];

        // The slot's own gems leave the pool so they cannot be picked as their own replacements.
        listShGems.Remove(g1);
        listShGems.Remove(g2);
        listShGems.Remove(g3);

        // Preferring the most common color lets existing gems move without recoloring. If at least
        // three gems of that color remain, three of them are used as they are; otherwise three
        // random gems are recolored to one color from GetRandomSwappedColor.
        var baseColor = FindMostFrequentColor(listShGems);

        var list = new List<Gem>();
        foreach (var g in listShGems)
        {
            if (g.GColor == baseColor) list.Add(g);
        }

        Gem ng1, ng2, ng3;
        if (list.Count >= 3)
        {
            ng1 = list[EcRandom.Range(0, list.Count)];
            list.Remove(ng1);
            ng2 = list[EcRandom.Range(0, list.Count)];
            list.Remove(ng2);
            ng3 = list[EcRandom.Range(0, list.Count)];
            list.Remove(ng3);
        }
        else
        {
            ng1 = listShGems[EcRandom.Range(0, listShGems.Count)];
            listShGems.Remove(ng1);
            ng2 = listShGems[EcRandom.Range(0, listShGems.Count)];
            listShGems.Remove(ng2);
            ng3 = listShGems[EcRandom.Range(0, listShGems.Count)];
            listShGems.Remove(ng3);

            var newColor = BoardGemGenerator.GetRandomSwappedColor(swapColors, colorsChance);

            ng1.GColor = newColor;
            ng2.GColor = newColor;
            ng3.GColor = newColor;
        }

        // Each chosen gem is exchanged with one slot gem, so the three slot cells end up sharing
        // one color.
        ng1.Swap(g1);
        ng2.Swap(g2);
        ng3.Swap(g3);

        // If planting created a ready line, the board is shuffled again through the public
        // overload. Its result is not checked, and this method returns true either way.
        var listToDestroyCheck = BoardDestroy.TurnFindToDestroyV2(board);

        if (listToDestroyCheck != null && listToDestroyCheck.Count > 0)
        {
            ShuffleBoard(board, tb, colorsChance, swapColors);
        }
        return true;
    }

    /// <summary>
    /// Builds a 0/1 map of movable gems on swappable tiles and also returns those gems through
    /// listShGems. It then collects every placement of each MoveMatrixs pattern on that map.
    /// Duplicates are dropped with List.Contains, which relies on MatchPoint2's equality.
    /// </summary>
    private static List<MatchPoint2> FindAllPossiblesSlotsToContinue(Gem[,] board, Tile[,] tb, out List<Gem> listShGems, bool useSpecialGems = false)
    {
        int[,] bm = new int[board.GetLength(0), board.GetLength(1)];
        listShGems = new List<Gem>();

        foreach (var g in board)
        {
            if (g.IsShuffble(useSpecialGems) && tb[g.X, g.Y].IsSwapable() == true)
            {
                listShGems.Add(g);
                bm[g.X, g.Y] = 1;
            }
        }


        var possibleSlotsToContinue = new List<MatchPoint2>();

        foreach (var mm in BoardSearch.MoveMatrixs)
        {
            var res = BoardShuffle.FindPossiblesSlotsToContinue(bm, mm, true);
            if (res == null) continue;
            foreach (var el in res)
            {
                if (possibleSlotsToContinue.Contains(el))
                    continue;
                possibleSlotsToContinue.Add(el);
            }
        }

        return possibleSlotsToContinue;
    }

    /// <summary>
    /// Keeps the first color whose count is strictly higher than the best so far, so a tie goes to
    /// the color met first in the dictionary's enumeration. An empty list gives NoColor.
    /// </summary>
    private static GemColor FindMostFrequentColor(List<Gem> listShGems)
    {
        var data = new Dictionary<GemColor, int>();

        foreach (var g in listShGems)
        {
            if (data.ContainsKey(g.GColor) == false)
            {
                data[g.GColor] = 0;
            }
            data[g.GColor]++;
        }

        var maxKey = GemColor.NoColor;
        int maxVal = 0;
        foreach (var el in data)
        {
            if (maxVal < el.Value)
            {
                maxVal = el.Value;
                maxKey = el.Key;
            }
        }

        return maxKey;
    }

    /// <summary>
    /// Works like FindSubmatrix but on the 0/1 map: every 1 in the mask and both swap cells must
    /// sit on movable gems. Color plays no part, because GenerateTurnInBoard sets the colors
    /// afterwards. With all false, only the first placement is returned.
    /// </summary>
    private static List<MatchPoint2> FindPossiblesSlotsToContinue(int[,] matrix, MoveMatrix mm, bool all = false)
    {
        var result = new List<MatchPoint2>();

        int rows = matrix.GetLength(0);
        int cols = matrix.GetLength(1);

        int smallRows = mm.Matrix.GetLength(0);
        int smallCols = mm.Matrix.GetLength(1);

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
                        //go to next
                        if ((mm.Matrix[v, w] == 1) && (matrix[i + v, j + w] == 0))
                            isMatch = false;
                        //if gem on mask
                        else if ((v == mm.CoordSwapGems[0, 0] && w == mm.CoordSwapGems[0, 1]) || (v == mm.CoordSwapGems[1, 0] && w == mm.CoordSwapGems[1, 1]))
                        {
                            //if is not shuffble not match
                            if (matrix[i + v, j + w] == 0)
                            {
                                isMatch = false;
                            }
                        }

                        if (isMatch == false) break;
                    }
                    if (isMatch == false) break;
                }

                if (isMatch == false)
                    continue;

                result.Add(new MatchPoint2(i, j, mm));
                if (all == false) return result;
            }
        }

        return result;
    }
}
}
