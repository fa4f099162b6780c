/*
 * Builds, deep-copies, converts and prints match-3 boards that are held either as two-dimensional
 * Gem and Tile grids or as flat lists. Each copy creates new Gem or Tile objects and moves state
 * onto them with CopyProperties, so changing a copy's objects does not change the source's
 * objects. Grid-to-list copies use the first index as the outer loop and the second as the inner
 * loop. BoardFromList reads a list back in that same order, so the two only round-trip when they
 * get the same sizes. The string builders and print helpers send one text grid per property to the
 * Unity console.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Match3
{
    public static class BoardConvertCopyCreate
    {
        /// <summary>
        /// The copy has the source's dimensions. Each new Gem is built from the cell indices i and
        /// j, and CopyProperties then copies the source gem's state onto it.
        /// </summary>
        public static Gem[,] CopyBoard(Gem[,] board)
        {
            var copy = new Gem[board.GetLength(0), board.GetLength(1)];
            for (int i = 0; i < board.GetLength(0); i++)
            {
                for (int j = 0; j < board.GetLength(1); j++)
                {
                    var currentGem = board[i, j];
                    Gem gem = new Gem(i, j);
                    gem.CopyProperties(currentGem);
                    copy[i, j] = gem;
                }
            }
            return copy;
        }

        /// <summary>
        /// Flattens the grid in row-major order. For a 2x3 board the list holds
        /// [0,0],[0,1],[0,2],[1,0],[1,1],[1,2], so cell [i,j] ends up at index i*3+j.
        /// </summary>
        public static List<Gem> CopyBoardAsList(Gem[,] board)
        {
            var copy = new List<Gem>();
            for (int i = 0; i < board.GetLength(0); i++)
            {
                for (int j = 0; j < board.GetLength(1); j++)
                {
                    var currentGem = board[i, j];
                    Gem gem = new Gem(i, j);
                    gem.CopyProperties(currentGem);
                    copy.Add(gem);
                }
            }
            return copy;
        }

        /// <summary>
        /// Unlike the grid overloads, each copy takes its coordinates from the item's own X and Y.
        /// The list keeps the source's order and positions.
        /// </summary>
        public static List<Gem> CopyBoardAsList(List<Gem> board)
        {
            var copy = new List<Gem>();
            foreach (var item in board)
            {
                Gem gem = new Gem(item.X, item.Y);
                gem.CopyProperties(item);
                copy.Add(gem);
            }
          
            return copy;
        }

        /// <summary>
        /// Reverses CopyBoardAsList. The counter g walks the list in the same row-major order, so
        /// item g lands at i = g / sizey, j = g % sizey. With sizey 3, item 4 goes to [1,1]. The
        /// list needs at least sizex*sizey items or the index throws; any extra items are ignored.
        /// Cell coordinates come from the loops, not from the items.
        /// </summary>
        public static Gem[,] BoardFromList(int sizex, int sizey, List<Gem> board)
        {
            var copy = new Gem[sizex, sizey];
            int g = 0;
            for (int i = 0; i < sizex; i++)
            {
                for (int j = 0; j < sizey; j++)
                {


                    var currentGem = board[g];
                    Gem gem = new Gem(i, j);
                    gem.CopyProperties(currentGem);
                    copy[i, j] = gem;
                    g++;
                }
            }
            return copy;
        }


        /// <summary>
        /// Rebuilds a tile grid in the same row-major order as the Gem overload, with the same size
        /// rule for the list.
        /// </summary>
        public static Tile[,] BoardFromList(int sizex, int sizey, List<Tile> board)
        {
            var copy = new Tile[sizex, sizey];
            int g = 0;
            for (int i = 0; i < sizex; i++)
            {
                for (int j = 0; j < sizey; j++)
                {


                    var currentTile = board[g];
                    Tile tile = new Tile(i, j);
                    tile.CopyProperties(currentTile);
                    copy[i, j] = tile;
                    g++;
                }
            }
            return copy;
        }
        /// <summary>
        /// Copies the tile grid cell by cell. Each new Tile takes its coordinates from the cell
        /// indices, as CopyBoard does for gems.
        /// </summary>
        public static Tile[,] CopyTiles(Tile[,] tb)
        {
            Tile[,] copyTile = new Tile[tb.GetLength(0),tb.GetLength(1)];
            for (int i = 0; i < tb.GetLength(0); i++)
            {
                for (int j = 0; j < tb.GetLength(1); j++)
                {
                    var currentTile = tb[i, j];
                    Tile tile = new Tile(i, j);
                    tile.CopyProperties(currentTile);
                    copyTile[i,j] = tile;

                }
            }
            return copyTile;
        }
        /// <summary>
        /// Flattens tiles row-major, so [i,j] lands at index i*height+j, matching what
        /// BoardFromList for tiles expects.
        /// </summary>
        public static List<Tile> CopyTilesAsList(Tile[,] tb)
        {
            var copyTile = new List<Tile>();
            for (int i = 0; i < tb.GetLength(0); i++)
            {
                for (int j = 0; j < tb.GetLength(1); j++)
                {
                    var currentTile = tb[i, j];
                    Tile tile = new Tile(i, j);
                    tile.CopyProperties(currentTile);
                    copyTile.Add(tile);
                }
            }
            return copyTile;
        }
        /// <summary>
        /// Keeps each tile's own X and Y rather than recomputing them from list position.
        /// </summary>
        public static List<Tile> CopyTilesAsList(List<Tile> tb)
        {
            var copyTile = new List<Tile>();
            foreach (var item in tb)
            {
                Tile copy = new Tile(item.X, item.Y);
                copy.CopyProperties(item);
                copyTile.Add(copy);
            }

            return copyTile;
        }
        /// <summary>
        /// The returned list is new, and each entry is whatever MatchPoint.Clone returns for the
        /// source item.
        /// </summary>
        public static List<MatchPoint> CopyMovesAsList(List<MatchPoint> tb)
        {
            var copyTile = new List<MatchPoint>();
            foreach (var item in tb)
            {

                copyTile.Add(item.Clone());
            }

            return copyTile;
        }
        /// <summary>
        /// Every cell gets a Base-type gem whose color is read from GemColor.RandomColor once per
        /// cell. Nothing here prevents the new board from starting with ready-made matches.
        /// </summary>
        public static Gem[,] CreateBoardWithRandomGems(int xSize, int ySize)
        {
            var board = new Gem[xSize, ySize];

            for (int i = 0; i < board.GetLength(0); i++)
            {
                for (int j = 0; j < board.GetLength(1); j++)
                {
                    board[i, j] = new Gem(i, j, GemColor.RandomColor, GemTypes.Base);
                }
            }
            return board;
        }

        /// <summary>
        /// Tiles get only their coordinates from the two-argument constructor; every other property
        /// keeps the Tile constructor's defaults.
        /// </summary>
        public static Tile[,] CreateBaseTilesBoard(int xSize, int ySize)
        {
            var board = new Tile[xSize, ySize];

            for (int i = 0; i < board.GetLength(0); i++)
            {
                for (int j = 0; j < board.GetLength(1); j++)
                {
                    board[i, j] = new Tile(i, j);
                }
            }
            return board;
        }

        /// <summary>
        /// Fills a separate dictionary, so adding or removing entries on the copy leaves the
        /// source's entries unchanged.
        /// </summary>
        public static Dictionary<GemColor, GemColor> CopyGemColors(Dictionary<GemColor, GemColor> from)
        {
            var to = new Dictionary<GemColor, GemColor>();
            foreach (var pair in from)
            {
                to[pair.Key] = pair.Value;
            }
            return to;
        }

        /// <summary>
        /// Extension method on a gem grid. Each first-dimension index i becomes one text line, so
        /// the lines follow the first index and the columns the second. Output starts with a dashed
        /// separator and the print type's name. Tile-only types such as Tcolor hit the default case
        /// and produce only empty lines.
        /// </summary>
        public static string BoardToString(this Gem[,] bg,PrintType t)
        {
            int width = bg.GetLength(0);
            int heigth = bg.GetLength(1);
            var s = "---------------------\n";
            s += t.ToString()+"\n";
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < heigth; j++)
                {
                    switch (t)
                    {
                        case PrintType.Color:
                            // Color is written as its integer value. The other properties use
                            // their default string form.
                            s += (int)bg[i, j].GColor + " ";
                            break;                       
                        case PrintType.Destroy:
                            s += bg[i, j].MarkAsDestoyed + " ";
                            break;
                        case PrintType.GType:
                            s += bg[i, j].GType + " ";
                            break;
                        case PrintType.Swapabe:
                            s += bg[i, j].IsSwapable() + " ";
                            break;
                        case PrintType.AutoDestruct:
                            s += bg[i, j].AutoDestruct + " ";
                            break;                       
                        case PrintType.Immutable:
                            s += bg[i, j].Immutable + " ";
                            break;                       
                        default:
                            break;
                    }
                }
                s += "\n";
            }
            return s;
        }



        /// <summary>
        /// Tile counterpart of the gem printer, but not an extension method. Gem-only print types
        /// give blank rows here.
        /// </summary>
        public static string BoardToString(Tile[,] bg, PrintType t)
        {
            int width = bg.GetLength(0);
            int heigth = bg.GetLength(1);
            var s = "---------------------\n";
            s += t.ToString() + "\n";
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < heigth; j++)
                {
                    switch (t)
                    {
                        case PrintType.Tcolor:
                            s += (int)bg[i, j].TileColor + " ";
                            break;                    
                        case PrintType.Tgravity:
                            s += bg[i, j].GravityDirection + " ";                         
                            break;                    
                        case PrintType.Ttype:
                            s += bg[i, j].TileType+ " ";
                            break;                       
                        default:
                            break;
                    }
                }
                s += "\n";
            }
            return s;
        }
        /// <summary>
        /// Logs six separate grids, one per gem property. It then logs each gem on its own, in the
        /// row-major order foreach uses for a two-dimensional array.
        /// </summary>
        public static void PrintBoardAll(Gem[,] board)
        {
            Debug.Log(BoardToString( board, PrintType.Color));
            Debug.Log(BoardToString( board,PrintType.Destroy));
            Debug.Log(BoardToString( board,PrintType.GType));
            Debug.Log( BoardToString(board,PrintType.Swapabe));
            Debug.Log(BoardToString( board,PrintType.AutoDestruct));
            Debug.Log(BoardToString( board,PrintType.Immutable));
            foreach (var b in board)
            {
                Debug.Log(b);
            }
        }
        /// <summary>
        /// Logs the type, gravity and color grids, then each tile's own string form in row-major
        /// order.
        /// </summary>
        public static void PrintTileBoardAll(Tile[,] board)
        {
            Debug.Log(BoardToString(board, PrintType.Ttype));
            Debug.Log(BoardToString(board, PrintType.Tgravity));
            Debug.Log(BoardToString(board, PrintType.Tcolor));
          
            foreach (var b in board)
            {
                Debug.Log(b);
            }

        }
      
    }
}
