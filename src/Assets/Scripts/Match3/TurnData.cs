/*
 * Records a play session as one TurnData snapshot per turn, keyed by turn index, together with the
 * level settings and a base random seed. From RandomBaseSeed the session fills a table of 200
 * per-turn seeds through EcRandom. LoadSeedSession reseeds EcRandom for one turn, so a replay
 * draws the same numbers. AddTd appends snapshots built by SessionHelper, and the two copy methods
 * clone every snapshot while either keeping or replacing the seed. RandomizeColors builds a color
 * mapping of the shape RecipeHelper.RandomizeColors takes.
 */
using Assets.Scripts.Match3;
using System;
using System.Collections.Generic;
using Assets.Scripts.Match3.SerializeJSON;
using SelriRex;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Snapshot of one turn: the gems and tiles as lists with SizeX and SizeY, plus the score, two
    /// recipes and the move made.
    /// </summary>
    public class TurnData
    {
        public int Turn;
        public int SizeX;
        public int SizeY;
        public List<Gem> Board;
        public List<Tile> Tiles;
        public int Score;
        public List<RecipeItem> CurRecipe;
        public List<RecipeItem> SecondRecipe;
        public MatchPoint Move;

        /// <summary>
        /// Board, tiles and both recipes go through copy helpers so the clone can be edited on its
        /// own. Move is assigned as is, not copied.
        /// </summary>
        public TurnData CopyTurnData()
        {
            return new TurnData()
            {
                Turn = Turn,
                SizeX = SizeX,
                SizeY = SizeY,
                Board = BoardConvertCopyCreate.CopyBoardAsList(Board),
                Tiles = BoardConvertCopyCreate.CopyTilesAsList(Tiles),
                Score = Score,
                CurRecipe = RecipeHelper.CopyRecipe(CurRecipe),
                SecondRecipe = RecipeHelper.CopyRecipe(SecondRecipe),
                Move = Move
            };
        }
    }
    
    /// <summary>
    /// Turns are stored under keys 0, 1, 2 and so on, because AddTd uses the current count as the
    /// next key.
    /// </summary>
    public class SessionStackTrace
    {
        public LevelSettings LvlSettings;
        public int RandomBaseSeed;
        public Dictionary<int, TurnData> SessionsTurns = new Dictionary<int, TurnData>();
        

        /// <summary>
        /// Default construction picks a clock-based seed and builds the seed table from it.
        /// </summary>
        public SessionStackTrace()
        {
            NewSeed();
        }

        public SessionStackTrace(int withSeed)
        {
            RandomBaseSeed = withSeed;
            GenerateSeedsArray();
        }
        /// <summary>
        /// Holds one seed per turn index for indexes 0 to 199; a turn of 200 or more throws
        /// IndexOutOfRangeException in LoadSeedSession.
        /// </summary>
        private int[] _seedsArray = new int[200];


        public void NewSeed()
        {
            // Ticks is a long, and the unchecked cast keeps only its low 32 bits, so the seed can
            // be negative.
            RandomBaseSeed = (int)DateTime.Now.Ticks;
            GenerateSeedsArray();
        }

        public void GenerateSeedsArray()
        {
            // EcRandom.Seed is static, so rebuilding the table also resets the generator that
            // every other EcRandom caller draws from.
            EcRandom.Seed = RandomBaseSeed;
            for (int i = 0; i < 200; i++)
            {
                var rand = EcRandom.Range(0, 999111888);

                _seedsArray[i] = rand;
            }
        }

        public void LoadSeedSession(int turn)
        {
            
            // Reseeds the shared EcRandom with the stored seed for this turn; turn must be between
            // 0 and 199.
            EcRandom.Seed = _seedsArray[turn];
        }

        public void LoadSeedSession()
        {
            // Uses the number of recorded turns as the index, so calling this before AddTd seeds
            // the turn about to be recorded. Example: with turns 0 to 2 stored, Count is 3, seed 3
            // is loaded, and AddTd's next key is also 3.
            LoadSeedSession(SessionsTurns.Count);
        }

        public SessionStackTrace CopySession()
        {
            // The copy keeps the same base seed, so it rebuilds the same seed table. LvlSettings
            // is shared with the source, not copied.
            var copySession = new SessionStackTrace(RandomBaseSeed);
            
            copySession.LvlSettings = LvlSettings;
            foreach (KeyValuePair<int, TurnData> pair in SessionsTurns)
            {
                var copyTurnData = pair.Value.CopyTurnData();
                copySession.SessionsTurns[pair.Key] = copyTurnData;
            }
            return copySession;
        }

        public SessionStackTrace CopySessionWithNewSeed()
        {
            // The parameterless constructor draws a new clock-based seed, so only the level
            // settings and the recorded turns carry over.
            var copySession = new SessionStackTrace();
            
            copySession.LvlSettings = LvlSettings;
            foreach (KeyValuePair<int, TurnData> pair in SessionsTurns)
            {
                var copyTurnData = pair.Value.CopyTurnData();
                copySession.SessionsTurns[pair.Key] = copyTurnData;
            }
            return copySession;
        }

        public void AddTd(Gem[,] board,Tile[,] tiles, List<RecipeItem> recipe, int score, MatchPoint move)
        {
            // Count serves both as the snapshot's Turn and as its key, which matches only while
            // the keys stay 0 to Count-1.
            var td = SessionHelper.GenerateDataFromTurn(SessionsTurns.Count, board, tiles, recipe, score, move);
            SessionsTurns[SessionsTurns.Count] = td;
        }
        /// <summary>
        /// Each Gem.Colors entry whose colorPercent slot is nonzero maps to the color at the same
        /// index of a copy of Gem.Colors, shuffled unless editm is true. With editm true every used
        /// color maps to itself. Colors with a zero slot get no key. Example: for three colors with
        /// percents 5, 0, 5 and a shuffled order of third, first, second, the first maps to the
        /// third, the third maps to the second, and the second has no key. colorPercent must be at
        /// least as long as Gem.Colors.
        /// </summary>
        public Dictionary<GemColor,GemColor> RandomizeColors(bool editm,int[] colorPercent)
        {
            var ListColors = new List<GemColor>();
            foreach(var c in Gem.Colors)
            {
                ListColors.Add(c);
            }
            if (!editm)
            {
                ListColors.ShuffleList<GemColor>();
            }
            var d = new Dictionary<GemColor, GemColor>();
            for(int i = 0; i < Gem.Colors.Length; i ++)
            {
                if (colorPercent[i] == 0) continue;
                d[Gem.Colors[i]] = ListColors[i];
            }
            // Set after the loop, so NoColor and AnyColor map to themselves whatever colorPercent
            // holds.
            d[GemColor.NoColor] = GemColor.NoColor;
            d[GemColor.AnyColor] = GemColor.AnyColor;
            return d;

        }
    }
}
