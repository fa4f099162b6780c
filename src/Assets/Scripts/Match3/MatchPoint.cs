using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// A move: the swap of the gem at Gem1 with the gem at Gem2 ({x, y} each) and the score the
    /// search gave it. Two moves are equal when they swap the same two cells, in either order, so
    /// a swipe (which has no score) is found in the list of found moves.
    /// </summary>
    [Serializable]
    public class MatchPoint
    {
        public int[] Gem1 = new int[0];
        public int[] Gem2 = new int[0];
        public int Score;

        public MatchPoint() { }

        public MatchPoint(Gem gem1, Gem gem2, int score = 0)
        {
            Gem1 = new[] { gem1.X, gem1.Y };
            Gem2 = new[] { gem2.X, gem2.Y };
            Score = score;
        }

        /// <summary>A pattern found at (x, y): coordSwapGems holds the offsets of the two swapped cells.</summary>
        public MatchPoint(int x, int y, int[,] coordSwapGems, int score)
        {
            Gem1 = new[] { x + coordSwapGems[0, 0], y + coordSwapGems[0, 1] };
            Gem2 = new[] { x + coordSwapGems[1, 0], y + coordSwapGems[1, 1] };
            Score = score;
        }

        public MatchPoint Clone()
        {
            return new MatchPoint { Gem1 = (int[])Gem1.Clone(), Gem2 = (int[])Gem2.Clone(), Score = Score };
        }

        public override bool Equals(object obj)
        {
            var other = obj as MatchPoint;
            if (other == null) return false;
            return (Gem1.SequenceEqual(other.Gem1) && Gem2.SequenceEqual(other.Gem2))
                || (Gem1.SequenceEqual(other.Gem2) && Gem2.SequenceEqual(other.Gem1));
        }

        public override int GetHashCode()
        {
            int h1 = Gem1.Aggregate(17, (h, v) => h * 31 + v);
            int h2 = Gem2.Aggregate(17, (h, v) => h * 31 + v);
            return h1 ^ h2;
        }

        public override string ToString()
        {
            return string.Format("[{0}] <-> [{1}] score {2}", string.Join(",", Gem1), string.Join(",", Gem2), Score);
        }
    }

    /// <summary>
    /// A place where a move pattern fits the board. Pos holds the three board cells ({x, y}) that
    /// make a line once the pattern's swap is done: first the marked cell that the swap moves,
    /// then the two marked cells nearest to where it lands.
    /// </summary>
    public class MatchPoint2
    {
        public readonly int[][] Pos;

        public MatchPoint2(int x, int y, MoveMatrix mm)
        {
            var s = mm.CoordSwapGems;
            int moved = mm.Matrix[s[0, 0], s[0, 1]] == 1 ? 0 : 1;
            int landR = s[1 - moved, 0], landC = s[1 - moved, 1];
            var others = new List<int[]>();
            for (int v = 0; v < mm.Matrix.GetLength(0); v++)
                for (int w = 0; w < mm.Matrix.GetLength(1); w++)
                    if (mm.Matrix[v, w] == 1 && !(v == s[moved, 0] && w == s[moved, 1])) others.Add(new[] { v, w });
            var line = others.OrderBy(c => Math.Abs(c[0] - landR) + Math.Abs(c[1] - landC)).Take(2);
            Pos = new[] { new[] { s[moved, 0], s[moved, 1] } }.Concat(line).Select(c => new[] { x + c[0], y + c[1] }).ToArray();
        }

        public override bool Equals(object obj)
        {
            var other = obj as MatchPoint2;
            if (other == null || other.Pos.Length != Pos.Length) return false;
            for (int i = 0; i < Pos.Length; i++)
                if (!Pos[i].SequenceEqual(other.Pos[i])) return false;
            return true;
        }

        public override int GetHashCode()
        {
            return Pos.Aggregate(17, (h, p) => h * 31 + p[0] * 97 + p[1]);
        }
    }
}
