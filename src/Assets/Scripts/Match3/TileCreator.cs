/*
 * Builds the board's visual layer. On Awake in play mode the single instance parses
 * ExampleSpriteNames into 2x3 border patterns, adds their mirrored variants and then the Bottom,
 * Left and Right versions of Top patterns. DrawTiles then replaces all tile views: it pads the
 * board with a ring of empty cells, creates a TileMono, a TileUp and a mask object for each cell,
 * looks up a border sprite for each side of every drawn cell by matching its neighbourhood against
 * the patterns, and lays the three grids out with one cell size. Init has to run before DrawTiles,
 * as GetBorder reads the pattern list it fills.
 */
using Assets.Scripts.Match3;
using SelriRex;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    [ExecuteInEditMode]
    public class TileCreator : MonoBehaviour
    {
        /// <summary>
        /// First underscore token of a sprite name; a token missing from this map makes the
        /// dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, BorderDirect> _strToDir = new Dictionary<string, BorderDirect>()
        {
            {"t", BorderDirect.Top},
            {"b", BorderDirect.Bottom},
            {"l", BorderDirect.Left},
            {"r", BorderDirect.Right},
        };
        /// <summary>
        /// Cell tokens in sprite names; "x" maps to AnyTile, which CompareToMatrix treats as a
        /// wildcard.
        /// </summary>
        private readonly Dictionary<string, TilesState> _strToTileState = new Dictionary<string, TilesState>()
        {
            {"0", TilesState.None},
            {"1", TilesState.BaseTile},
            {"x", TilesState.AnyTile},
        };


        /// <summary>
        /// Each name needs at least seven underscore tokens: a direction, then the six cells of row
        /// 0 and row 1. For example "t_0_0_0_1_1_1" is a Top pattern with an empty row 0 and a full
        /// row 1; any tokens after the seventh are ignored.
        /// </summary>
        public List<string> ExampleSpriteNames = new List<string>();

        /// <summary>
        /// Views made by the last DrawTiles call, destroyed at the start of the next one.
        /// </summary>
        private List<TileMono> _tilesList = new List<TileMono>();
        private List<BorderExamples> _borders;
        private static TileCreator _sInstance;

        public static TileCreator Instance
        {
            get
            {
                return _sInstance;
            }
        }

        public GameObject TilePref;
        public UIGrid GridTiles;


        public GameObject MaskGemPrefab;
        public GameObject MaskPlaceHolder;
        public UIGrid MaskPanelGrid;


        public GameObject TileUpPref;
        public UIGrid TileUpGrid;

        /// <summary>
        /// With ExecuteInEditMode this also runs in the editor, but it returns before touching the
        /// instance, so Instance stays null outside play mode. The first instance initializes the
        /// patterns; any later one destroys its own GameObject.
        /// </summary>
        private void Awake()
        {
            if (!Application.isPlaying)
                return;
            if (_sInstance == null)
            {
                _sInstance = this;
                _sInstance.Init();
            }
            else
            {
                Debug.LogWarning("SINGLTONE DESTROY - some times this problem");

                Destroy(gameObject);
            }
        }

        private void Init()
        {
            // Mirrored variants are made before the rotated copies, so the Bottom, Left and Right
            // copies are taken from Top patterns including their mirrored variants.
            ParseListOfExamples();
            GenerateAllVariants();
            CreateRotatedCopys();
        }
        /// <summary>
        /// Rebuilds _borders from scratch; names that fail to parse are dropped.
        /// </summary>
        private void ParseListOfExamples()
        {
            _borders = new List<BorderExamples>();
            foreach (var sname in ExampleSpriteNames)
            {
                var be = GenerateBorderFromString(sname);
                if (be != null)
                    _borders.Add(be);
            }

        }

        private BorderExamples GenerateBorderFromString(string sname)
        {
            var datanames = sname.Split('_');
            if (datanames.Length < 7)
            {
                Debug.LogWarning("problem parse " + sname);
                // Returns null for short names, and ParseListOfExamples leaves that null out of
                // _borders.
                return null;
            }
            var be = new BorderExamples();
            // Row 0 takes tokens 1 to 3 and row 1 tokens 4 to 6; the enum value is stored as an
            // int so AnyTile keeps its value 99.
            be.Bdirect = _strToDir[datanames[0]];
            be.Matrix[0, 0] = (int)_strToTileState[datanames[1]];
            be.Matrix[0, 1] = (int)_strToTileState[datanames[2]];
            be.Matrix[0, 2] = (int)_strToTileState[datanames[3]];
            be.Matrix[1, 0] = (int)_strToTileState[datanames[4]];
            be.Matrix[1, 1] = (int)_strToTileState[datanames[5]];
            be.Matrix[1, 2] = (int)_strToTileState[datanames[6]];
            be.SpriteName = sname;
            return be;
        }

        /// <summary>
        /// A pattern counts as a duplicate when one in the list has the same direction and
        /// CollectionHelpers.CompareToMatrix reports the matrices equal.
        /// </summary>
        bool CheckForCopy(BorderExamples b, List<BorderExamples> bl)
        {
            foreach (var borderExamp in bl)
            {
                if (borderExamp.Bdirect != b.Bdirect)
                    continue;
                if (CollectionHelpers.CompareToMatrix(b.Matrix, borderExamp.Matrix))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only Top patterns are expanded: a vertical flip gives Bottom, a right rotation gives
        /// Left and a left rotation gives Right. The rotated copies keep the source's sprite name
        /// and FlipState, while the Bottom copy also toggles FlipState through FlipTopToBottom.
        /// </summary>
        void CreateRotatedCopys()
        {
            // New patterns are gathered here and added after the loop, because adding to _borders
            // while a foreach runs over it throws InvalidOperationException.
            var nds = new List<BorderExamples>();
            foreach (var be in _borders)
            {
                if (be.Bdirect == BorderDirect.Top)
                {
                    var ch1 = new BorderExamples();
                    ch1.CopyData(be);
                    ch1.Bdirect = BorderDirect.Bottom;
                    ch1.FlipTopToBottom();
                    if (!CheckForCopy(ch1, nds))
                    {
                        nds.Add(ch1);
                    }
                    else
                    {
                        Debug.Log("find copy " + ch1);
                    }
                    var ch2 = new BorderExamples();
                    ch2.CopyData(be);
                    ch2.Bdirect = BorderDirect.Left;
                    ch2.Matrix = CollectionHelpers.RotateMatrixRight(ch2.Matrix);
                    if (!CheckForCopy(ch2, nds))
                    {
                        nds.Add(ch2);
                    }

                    var ch3 = new BorderExamples();
                    ch3.CopyData(be);
                    ch3.Bdirect = BorderDirect.Right;
                    ch3.Matrix = CollectionHelpers.RotateMatrixLeft(ch3.Matrix);
                    if (!CheckForCopy(ch3, nds))
                    {
                        nds.Add(ch3);
                    }
                }
            }
            // A derived pattern is only added when no existing entry already matches it, so
            // earlier entries keep priority in GetBorder.
            foreach (var newBe in nds)
            {
                if (!CheckForCopy(newBe, _borders))
                {
                    _borders.Add(newBe);
                }
            }
        }

        /// <summary>
        /// Adds the horizontal, vertical and double mirror of every parsed pattern. Each copy's
        /// FlipState records which mirror the renderer must apply to the shared sprite so it fits
        /// the mirrored pattern.
        /// </summary>
        void GenerateAllVariants()
        {
            var newList = new List<BorderExamples>();
            foreach (var be in _borders)
            {
                var ch1 = new BorderExamples();
                ch1.CopyData(be);
                ch1.FlipLeftToRight();
                if (!CheckForCopy(ch1, newList))
                {
                    newList.Add(ch1);
                }

                var ch2 = new BorderExamples();
                ch2.CopyData(be);
                ch2.FlipTopToBottom();
                if (!CheckForCopy(ch2, newList))
                {
                    newList.Add(ch2);
                }

                var ch3 = new BorderExamples();
                ch3.CopyData(be);
                ch3.FlipBoth();
                if (!CheckForCopy(ch3, newList))
                {
                    newList.Add(ch3);
                }
            }
            // Same two-step add as in CreateRotatedCopys: duplicates within the new list are
            // dropped first, then anything matching an entry already in _borders.
            foreach (var newBe in newList)
            {
                if (!CheckForCopy(newBe, _borders))
                {
                    _borders.Add(newBe);
                }
            }
        }

        /// <summary>
        /// Logs how many patterns, original and derived, share each sprite name.
        /// </summary>
        private void PrintSpriteUnic()
        {
            var dic = new Dictionary<string, int>();
            foreach (var be in _borders)
            {
                if (dic.ContainsKey(be.SpriteName))
                {
                    dic[be.SpriteName]++;
                }
                else
                {
                    dic[be.SpriteName] = 1;
                }
            }
            foreach (var pair in dic)
            {
                Debug.Log(pair.Key + " use " + pair.Value + " time");
            }
        }

        /// <summary>
        /// Every type except None and Block counts as a filled cell for border matching.
        /// </summary>
        TilesState ConvertTileTypesToTilesState(TileTypes tt)
        {
            return Tile.IsDrawtile(tt) ? TilesState.BaseTile : TilesState.None;
        }



        /// <summary>
        /// Returns the first pattern in list order with this direction that matches, so parsed
        /// patterns win over derived ones. With no match the result is an empty string with
        /// BorderFlip.None, which gives that side no border sprite.
        /// </summary>
        string GetBorder(int[,] ts, BorderDirect direct, out BorderFlip bf)
        {
            var ans = string.Empty;
            bf = BorderFlip.None;
            foreach (var be in _borders)
            {
                if (be.Bdirect != direct)
                    continue;
                if (CompareToMatrix(be.Matrix, ts))
                {
                    bf = be.FlipState;
                    return be.SpriteName;
                }
            }

            return ans;
        }

        /// <summary>
        /// Cells match when they are equal or when either side is AnyTile, so wildcards work in
        /// both the pattern and the board window. The loop bounds come from m1, so m2 must be at
        /// least as large. For example 99 against 0 matches, but 1 against 0 returns false.
        /// </summary>
        static bool CompareToMatrix(int[,] m1, int[,] m2)
        {
            for (int i = 0; i < m1.GetLength(0); i++)
                for (int j = 0; j < m1.GetLength(1); j++)
                {
                    if (m1[i, j] != m2[i, j])
                        if (m1[i, j] != ((int)TilesState.AnyTile) && m2[i, j] != ((int)TilesState.AnyTile))
                            return false;
                }
            return true;
        }



        /// <summary>
        /// Rebuilds all views for the given board; every call first destroys the previous tiles,
        /// masks and TileUp objects.
        /// </summary>
        public TileMono[,] DrawTiles(Tile[,] board, bool hasDilivery)
        {
            //удаление старых тайлов
            for (int i = _tilesList.Count - 1; i >= 0; i--)
            {
                NGUITools.Destroy(_tilesList[i].gameObject);
            }
            TormenexStatic.DestroyChildrens(MaskPanelGrid.transform);
            TormenexStatic.DestroyChildrens(TileUpGrid.transform);
            _tilesList = new List<TileMono>();
            // One padding cell on each side, so an 8x9 board gives a 10x11 grid; cells on the
            // board's edge then still have neighbours, seen as empty.
            var bs = new int[board.GetLength(0) + 2, board.GetLength(1) + 2];
            for (int i = 0; i < bs.GetLength(0); i++)
                for (int j = 0; j < bs.GetLength(1); j++)
                    bs[i, j] = (int)TilesState.None;
            for (int i = 0; i < board.GetLength(0); i++)
                for (int j = 0; j < board.GetLength(1); j++)
                {
                    // Board cell (i, j) sits at (i+1, j+1) in the padded grid.
                    bs[i + 1, j + 1] = (int)ConvertTileTypesToTilesState(board[i, j].TileType);
                }
            var viewTile = new TileMono[board.GetLength(0), board.GetLength(1)];
            // Only the inner cells are visited; i-1 and j-1 map back to board indices.
            for (int i = 1; i < bs.GetLength(0) - 1; i++)
                for (int j = 1; j < bs.GetLength(1) - 1; j++)
                {
                 
                    var newTile = NGUITools.AddChild(GridTiles.gameObject, TilePref);
                    var tile = newTile.GetComponent<TileMono>();
                    if (tile == null)
                    {
                        Debug.LogError("ERORR NOT FOUND Tile");
                        // Building stops here with null, and the views already created stay in
                        // _tilesList.
                        return null;
                    }
                    viewTile[i - 1, j - 1] = tile;
                    tile.name = "Tile_" + (i - 1) + "_" + (j - 1);
                    tile.LogicTile = board[i - 1, j - 1];
                    // This is where a logic tile gets its coordinates, taken from its position in
                    // the board array.
                    tile.LogicTile.X = i - 1;
                    tile.LogicTile.Y = j - 1;

                    _tilesList.Add(tile);



                    tile.SetTeleports();
                    tile.SetDebugStaff();

                    var newTileUp = TormenexStatic.InstantiateInParent(TileUpPref, TileUpGrid.transform);
                    tile.TileUp = newTileUp.GetComponent<TileUpMono>();
                    newTileUp.name = "TileUp_" +(i-1)+"_" +(j-1);

                    // Every cell gets exactly one mask, a gem mask for empty cells and a
                    // placeholder for drawn ones, so the mask grid has one child per tile, like
                    // the tile grid.
                    if (bs[i, j] == (int)TilesState.None)
                    {
                        tile.SetBorders(string.Empty, BorderFlip.None,
                            string.Empty, BorderFlip.None,
                            string.Empty, BorderFlip.None,
                            string.Empty, BorderFlip.None);
                        tile.SetBg();
                        var newMask = TormenexStatic.InstantiateInParent(MaskGemPrefab, MaskPanelGrid.transform);
                        newMask.name = "Mask_" + (i - 1) + "_" + (j - 1);
                    }

                    else
                    {

                        var newMask = TormenexStatic.InstantiateInParent(MaskPlaceHolder, MaskPanelGrid.transform);
                        newMask.name = "Mask_" + (i - 1) + "_" + (j - 1);
                        tile.SetBg();
                        // Each bounds pair is a start and an end just past the last index, which
                        // keeps i+2 and j+2 within the padded grid. The top and bottom windows are
                        // two rows by three columns around the cell, and the left and right
                        // windows are three rows by two columns.
                        var testArrTop = CollectionHelpers.ExtractMatrix(bs, new[] { i - 1, i + 1 }, new[] { j - 1, j + 2 });
                        var testArrBottom = CollectionHelpers.ExtractMatrix(bs, new[] { i, i + 2 }, new[] { j - 1, j + 2 });
                        var testArrLeft = CollectionHelpers.ExtractMatrix(bs, new[] { i - 1, i + 2 }, new[] { j - 1, j + 1 });
                        var testArrRight = CollectionHelpers.ExtractMatrix(bs, new[] { i - 1, i + 2 }, new[] { j, j + 2 });
                        BorderFlip bfTop, bfBottom, bfLeft, bfRight;
                        var tbTop = GetBorder(testArrTop, BorderDirect.Top, out bfTop);
                        var tbBottom = GetBorder(testArrBottom, BorderDirect.Bottom, out bfBottom);
                        var tbLeft = GetBorder(testArrLeft, BorderDirect.Left, out bfLeft);
                        var tbRight = GetBorder(testArrRight, BorderDirect.Right, out bfRight);


                        tile.SetBorders(tbTop, bfTop, tbBottom, bfBottom, tbLeft, bfLeft, tbRight, bfRight);
                        NGUITools.SetActive(tile.gameObject, true);
                        tile.SetCart(hasDilivery);
                    }
                }
           
            // All three grids get the same cell size and a per-line count equal to the board's
            // second dimension, so tiles, masks and TileUp objects line up cell for cell.
            GridTiles.cellHeight = BoardVisualController.Instance.TileSize;
            GridTiles.cellWidth = BoardVisualController.Instance.TileSize;
              
            GridTiles.maxPerLine = board.GetLength(1);
            GridTiles.repositionNow = true;
            GridTiles.Reposition();


            MaskPanelGrid.cellHeight = BoardVisualController.Instance.TileSize;
            MaskPanelGrid.cellWidth = BoardVisualController.Instance.TileSize;
         
            MaskPanelGrid.maxPerLine = board.GetLength(1);
            MaskPanelGrid.repositionNow = true;
            MaskPanelGrid.Reposition();

            TileUpGrid.cellHeight = BoardVisualController.Instance.TileSize;
            TileUpGrid.cellWidth = BoardVisualController.Instance.TileSize;

            TileUpGrid.maxPerLine = board.GetLength(1);
            TileUpGrid.repositionNow = true;
            TileUpGrid.Reposition();
            return viewTile;
        }


        public enum TilesState
        {
            /// <summary>
            /// AnyTile is 99 so it cannot clash with real cell states; in patterns it matches any
            /// cell.
            /// </summary>
            None, BaseTile, AnyTile = 99
        }
        public enum BorderDirect { Top, Bottom, Left, Right }

        public enum BorderRotate { None, Left, Right }
        public class BorderInfo
        {
            public string NameSprite;
            public BorderRotate Rotate;
            public BorderFlip Flip;
        }



        [Serializable]
        public class BorderExamples
        {
            [SerializeField]
            public int[,] Matrix = new int[2, 3];
            public BorderDirect Bdirect;
            public string SpriteName;
            public BorderFlip FlipState;

            /// <summary>
            /// Copies cell by cell into this instance's own matrix, so flipping the copy leaves the
            /// source pattern untouched.
            /// </summary>
            public void CopyData(BorderExamples be)
            {
                Bdirect = be.Bdirect;
                SpriteName = be.SpriteName;
                FlipState = be.FlipState;
                for (int i = 0; i < Matrix.GetLength(0); i++)
                    for (int j = 0; j < Matrix.GetLength(1); j++)
                    {
                        Matrix[i, j] = be.Matrix[i, j];
                    }

            }

            /// <summary>
            /// Mirrors the matrix horizontally and toggles the horizontal part of FlipState: None
            /// and LeftToRight swap, as do TopToBottom and Both. Calling it twice restores the
            /// pattern.
            /// </summary>
            public void FlipLeftToRight()
            {
                CollectionHelpers.ReverseMatrix(Matrix);
                switch (FlipState)
                {
                    case BorderFlip.None:
                        FlipState = BorderFlip.LeftToRight;
                        break;
                    case BorderFlip.LeftToRight:
                        FlipState = BorderFlip.None;
                        break;
                    case BorderFlip.Both:
                        FlipState = BorderFlip.TopToBottom;
                        break;
                    case BorderFlip.TopToBottom:
                        FlipState = BorderFlip.Both;
                        break;
                }
            }

            /// <summary>
            /// Mirrors the matrix vertically and toggles the vertical part of FlipState: None and
            /// TopToBottom swap, as do LeftToRight and Both.
            /// </summary>
            public void FlipTopToBottom()
            {
                CollectionHelpers.FlipMatrix(Matrix);
                switch (FlipState)
                {
                    case BorderFlip.None:
                        FlipState = BorderFlip.TopToBottom;
                        break;
                    case BorderFlip.LeftToRight:
                        FlipState = BorderFlip.Both;
                        break;
                    case BorderFlip.Both:
                        FlipState = BorderFlip.LeftToRight;
                        break;
                    case BorderFlip.TopToBottom:
                        FlipState = BorderFlip.None;
                        break;
                }
            }

            /// <summary>
            /// From None this goes to LeftToRight and then to Both.
            /// </summary>
            public void FlipBoth()
            {
                FlipLeftToRight();
                FlipTopToBottom();
            }


            public override string ToString()
            {
                return
                    "direct " + Bdirect +
                    "\nspName " + SpriteName
                    + "\nFlip" + FlipState + "\n"
                    + CollectionHelpers.MatrixToString(Matrix);
            }
        }
    }
}
