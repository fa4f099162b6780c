/*
 * Gives gems standing on colour-changer tiles a new colour, at most once per tile until the tiles'
 * IsChangeColor flags are cleared again.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Сменить цвет
    /// </summary>
    public class BoardChangeColor
    {
        /// <summary>
        /// Запустить сменить цвет
        /// </summary>
        /// <param name="gc"></param>
        /// <returns></returns>
        public static bool RunChangeColor(GameController gc)
        {
            // Skipped in the win and recipe-done phases.
            if (gc.InWinPhase || gc.InRecipeDone)
            {
                return false;
            }
            return RunChangeColor(gc.CurrentBoard, gc.ChangeColorTiles, gc.GenerateVisual, gc.SwapColors, gc.CurLevelSettings.ColorPercents);
        }

        /// <summary>
        /// Запустить сменить цвет
        /// </summary>
        /// <param name="board"></param>
        /// <param name="changeColorTiles"></param>
        /// <param name="genVisual"></param>
        /// <param name="swapColors"></param>
        /// <param name="colorPercents"></param>
        /// <returns></returns>
        public static bool RunChangeColor(Gem[,] board, List<Tile> changeColorTiles, bool genVisual, Dictionary<GemColor, GemColor> swapColors, int[] colorPercents)
        {
            bool result = false;
            foreach (Tile tile in changeColorTiles)
            {
                // Only colour-changer tiles not used since the flags were last reset take part;
                // IsChangeColor marks a used tile.
                if (tile.TileType != TileTypes.ColorChanger || tile.IsChangeColor)
                {
                    continue;
                }
                Gem gem = board[tile.X, tile.Y];
                // Gems without a colour are left alone and do not use up the tile.
                if (!gem.IsColorful())
                {
                    continue;
                }
                result = true;
                // The gem's current colour is excluded from the pick, with the level's percentages
                // and colour swaps passed along.
                BoardGemGenerator.SetGemColorWithExcludedAndSwapColors(gem, new List<GemColor> {gem.GColor},
                    colorPercents, swapColors);

                // Marking the tile stops it from recolouring in later calls; the method returns
                // true if any gem was recoloured.
                tile.IsChangeColor = true;
                if (genVisual)
                {
                    BoardVisualController.Instance.ChangeColor(gem, gem.GetViewName(false));
                }
            }
            return result;
        }

        /// <summary>
        /// Сделать тайлы смены цвета еще раз возможным
        /// </summary>
        /// <param name="boardTiles"></param>
        public static void SetTilesChangeColorAgain(Tile[,] boardTiles)
        {
            // Clears the flag on every tile, not only colour changers, so each changer can fire
            // once more.
            foreach (Tile tile in boardTiles)
            {
                tile.IsChangeColor = false;
            }
        }

        /// <summary>
        /// Сделать тайлы смены цвета не возможными
        /// </summary>
        /// <param name="boardTiles"></param>
        public static void SetTilesNotChangeColorAgain(Tile[,] boardTiles)
        {
            // Sets the flag on every tile, blocking all changers until SetTilesChangeColorAgain
            // runs.
            foreach (Tile tile in boardTiles)
            {
                tile.IsChangeColor = true;
            }
        }
    }
}
