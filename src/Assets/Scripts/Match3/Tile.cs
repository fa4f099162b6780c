/*
 * Serializable model of one board cell: its type, color, gravity direction, spawn and delivery
 * flags, three fall connections, teleport ids and auto-mover data. X, Y, IsChangeColor and the
 * auto-mover connect coordinates carry JsonIgnore, so they are not written to JSON;
 * TileCreator.DrawTiles later writes X and Y from the board indices. Static type sets sort tiles
 * into available, drawable, blocker, ice, swappable and auto-mover groups, and the instance Is*
 * checks only test membership of TileType in them. Three GetViewName methods give the sprite name
 * for the base, second and third visual layers.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
namespace Assets.Scripts.Match3
{
    [Serializable]
    public class Tile
    {
        /// <summary>
        /// Not serialized; a tile built with the parameterless constructor keeps -1 here until
        /// DrawTiles writes its first board index.
        /// </summary>
        [JsonIgnore]
        public int X;
        [JsonIgnore]
        public int Y;
        public TileTypes TileType = TileTypes.Base;
        public GemColor TileColor = GemColor.AnyColor;
        public Direct GravityDirection = Direct.Down;
        public bool Food;
        public bool IsStart;
        public bool IsEnd;
        public bool IsDiliverySpawn; 
        /// <summary>
        /// Defaults to true; while false, SetStartSafe and SetEndtSafe leave IsStart and IsEnd
        /// unchanged.
        /// </summary>
        public bool AutoSpawnEnd = true;

        /// <summary>
        /// GetConnectionByType picks one of these three by FallType.
        /// </summary>
        public TileConnect ConnectedFirst, ConnectedSecond, ConnectedThird;
        public int TpIn;
        public int TpOut;

        /// <summary>
        /// Base-layer sprite names; bg1 or bg2 gets the gravity direction appended in GetViewName.
        /// </summary>
        private const string
             Bg1SpriteName = "bg1",
             Bg2SpriteName = "bg2",
             Block1 = "Block",
            Block2 = "Block1",
            BgNone = "BgNone";
        [JsonIgnore]
        public bool IsChangeColor;
        [JsonIgnore]
        public int AutoMoveConnectX = -1;
        [JsonIgnore]
        public int AutoMoveConnectY = -1;
        public int AutoMoverOrderNum;

        public Tile(int x, int y)
        {
            TileType = TileTypes.Base;

            X = x;
            Y = y;
        }
        public Tile()
        {
            TileType = TileTypes.Base;
            X = -1;
            Y = -1;
        }

        public override string ToString()
        {
            // Format index 3 is Y, so X=2, Y=5 with gravity Down reads "TileType Base X_Y 2_5
            // GravityDirection Down ".
            return string.Format("TileType {0} X_Y {1}_{3} GravityDirection {2} ", TileType, X, GravityDirection,Y);
        }
        /// <summary>
        /// Copies every setting except X, Y and IsChangeColor, so the target keeps its own board
        /// position; the three connection fields are assigned as they are.
        /// </summary>
        public void CopyProperties(Tile fromTile)
        {
            TileType = fromTile.TileType;
            GravityDirection = fromTile.GravityDirection;
            IsStart = fromTile.IsStart;
            IsEnd = fromTile.IsEnd;
            IsDiliverySpawn = fromTile.IsDiliverySpawn;
            AutoSpawnEnd = fromTile.AutoSpawnEnd;

            ConnectedFirst = fromTile.ConnectedFirst;
            ConnectedSecond = fromTile.ConnectedSecond;
            ConnectedThird = fromTile.ConnectedThird;

            Food = fromTile.Food;

            TpIn = fromTile.TpIn;
            TpOut = fromTile.TpOut;
            TileColor = fromTile.TileColor;
            AutoMoveConnectX = fromTile.AutoMoveConnectX;
            AutoMoveConnectY = fromTile.AutoMoveConnectY;
            AutoMoverOrderNum = fromTile.AutoMoverOrderNum;
        }

        /// <summary>
        /// The start flag only changes while AutoSpawnEnd is true.
        /// </summary>
        public void SetStartSafe(bool newState)
        {
            if (AutoSpawnEnd)
                IsStart = newState;
        }

        public void SetEndtSafe(bool newState)
        {
            if (AutoSpawnEnd)
                IsEnd = newState;
        }

        /// <summary>
        /// Any FallType value other than First, Second or Third falls back to ConnectedFirst.
        /// </summary>
        public TileConnect GetConnectionByType(FallType fallType)
        {
            switch (fallType)
            {
                case FallType.First:
                    return ConnectedFirst;
                case FallType.Second:
                    return ConnectedSecond;
                case FallType.Third:
                    return ConnectedThird;
                default:
                    return ConnectedFirst;
            }
            
        }


        /// <summary>
        /// For None it returns "FoodTile" only when the config approval check passes and Food is
        /// set, otherwise BgNone; for other types it picks the sprite as below.
        /// </summary>
        public string GetViewName()
        {
            switch (TileType)
            {
                case TileTypes.None:
                    return ConfigManager.GetConfig().AdminIsApproved() && Food ? "FoodTile" : BgNone;
                case TileTypes.ColorChanger:
                    return TileType.ToString();
                case TileTypes.Block:

                    // A new Random is made on every call, so one Block tile can get a different
                    // sprite each time this is called.
                    var rnd = new System.Random();

                    // Next(0, 2) returns 0 or 1, so Block1 and Block2 are each picked on roughly
                    // half the calls.
                    return rnd.Next(0, 2) > 0 ? Block1 : Block2;
                    
                default:
                    // Checkerboard by coordinate parity: X=1, Y=2 gives an odd sum, so the result
                    // is "bg2" plus the gravity name, such as "bg2Down".
                    return (X + Y) % 2 == 0 ? 
                        Bg1SpriteName + GravityDirection : 
                        Bg2SpriteName + GravityDirection;
            }
            
        }

        /// <summary>
        /// Second layer shows honey only for cookie tiles; a colored cookie gets the GemColor name
        /// and "_" in front, so color C on Cookie1 gives "C_Hunny".
        /// </summary>
        public string GetViewNameLayer2()
        {
            switch (TileType)
            {
                case TileTypes.Cookie1:
                    return TileColor == GemColor.AnyColor
                        ? GemTypes.Hunny.ToString()
                        : TileColor + "_" + GemTypes.Hunny;


                case TileTypes.Cookie2:
                    return TileColor == GemColor.AnyColor
                        ? GemTypes.Hunny2.ToString()
                        : TileColor + "_" + GemTypes.Hunny2;

                default:
                   
                    return BgNone;
            }
        }

        /// <summary>
        /// Third layer shows ice only, by the Ice1 to Ice3 enum name itself.
        /// </summary>
        public string GetViewNameLayer3()
        {
            switch (TileType)
            {
                case TileTypes.Ice1:
                case TileTypes.Ice2:
                case TileTypes.Ice3:
                    
                    return TileType.ToString();
                default:
                     
                    return BgNone;
            }
        }

        






        /// <summary>
        /// None and Block tiles are the unavailable ones; every other type counts as available.
        /// </summary>
        public static HashSet<TileTypes> NotAvailabelTileTypes = new HashSet<TileTypes>()
        {TileTypes.None, TileTypes.Block};

        public bool IsAvailabel()
        {
           return !NotAvailabelTileTypes.Contains(TileType);
        }

        /// <summary>
        /// Holds the same two types as NotAvailabelTileTypes but is its own set; TileCreator uses
        /// IsDrawtile to mark cells as BaseTile or None for border matching.
        /// </summary>
        public static HashSet<TileTypes> NotDrawTile = new HashSet<TileTypes>()
          { TileTypes.None, TileTypes.Block };

        public static bool IsDrawtile(TileTypes t)
        {
            return !NotDrawTile.Contains(t);
        }


        /// <summary>
        /// Block plus all three ice levels count as blockers.
        /// </summary>
        public static HashSet<TileTypes> BlockerTypes = new HashSet<TileTypes>()
        { TileTypes.Block, TileTypes.Ice1,TileTypes.Ice2,TileTypes.Ice3 };

        public bool IsBlocker()
        {
            return BlockerTypes.Contains(TileType);
        }

        public static HashSet<TileTypes> IceTypes = new HashSet<TileTypes>()
        { TileTypes.Ice1,TileTypes.Ice2,TileTypes.Ice3};
        /// <summary>
        /// Cookie types in level order, as IceLine further down holds the ice types.
        /// </summary>
        public static  TileTypes[] HunnyLine = {TileTypes.Cookie1,TileTypes.Cookie2};
        public bool IsIce()
        {
            return IceTypes.Contains(TileType);
        }
        public static TileTypes[] IceLine = { TileTypes.Ice1, TileTypes.Ice2, TileTypes.Ice3 };

        /// <summary>
        /// Types not listed here, such as None, Block and the ice levels, make IsSwapable return
        /// false.
        /// </summary>
        public static HashSet<TileTypes> MaySwapTypes = new HashSet<TileTypes>()
        {
            TileTypes.Base, TileTypes.Cookie1,TileTypes.Cookie2,
            TileTypes.ColorChanger,TileTypes.AutoMover1,
            TileTypes.AutoMover2, TileTypes.AutoMover3, TileTypes.AutoMover4, TileTypes.AutoMover5, TileTypes.AutoMover6
        };

        public bool IsSwapable()
        {
            return MaySwapTypes.Contains(TileType);
        }



        public static HashSet<TileTypes> AutoMoverTypes = new HashSet<TileTypes>()
        {
            TileTypes.AutoMover1,
            TileTypes.AutoMover2, TileTypes.AutoMover3, TileTypes.AutoMover4, TileTypes.AutoMover5, TileTypes.AutoMover6
        };



        public bool IsAutoMover()
        {
            return AutoMoverTypes.Contains(TileType);
        }

        /// <summary>
        /// Holds only the first three auto-mover types; AutoMover4 to AutoMover6 are not in this
        /// set.
        /// </summary>
        public static HashSet<TileTypes> AutoMoverClockwise = new HashSet<TileTypes>()
        {
            TileTypes.AutoMover1, TileTypes.AutoMover2, TileTypes.AutoMover3
        };
    }
}
