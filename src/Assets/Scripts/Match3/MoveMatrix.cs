/*
 * Plain holder for a 2D integer matrix, a set of swap coordinates and a score.
 */
namespace Assets.Scripts.Match3
{
    public class MoveMatrix
    {
        public int[,] Matrix;
        public int[,] CoordSwapGems;
        public int Score;
    }
}
