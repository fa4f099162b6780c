/*
 * Gem holds one board cell's state: coordinates, color, type, and many per-move marks that the
 * match logic reads and writes while a move resolves. The static type sets sort gem types into
 * rules such as swapping, gravity, shuffling and specials. The GType setter turns those rules into
 * cached flags, so the Is* queries read a bool rather than a set. GType must always be assigned
 * through the property, because writing _gType directly leaves the cached flags out of date. Only
 * GColor, GType and Timer reach JSON, since every other public member is marked JsonIgnore.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    [Serializable]
    public class Gem
    {
        /// <summary>
        /// The six playable colors; NoColor and AnyColor are not among them.
        /// </summary>
        public static GemColor[] Colors =
        {
            GemColor.Color1,
            GemColor.Color2,
            GemColor.Color3,
            GemColor.Color4,
            GemColor.Color5,
            GemColor.Color6
        };

        /// <summary>
        /// Types that cannot be swapped; the GType setter stores the negation of membership in
        /// _isSwapable.
        /// </summary>
        public static HashSet<GemTypes> NotSwapableTypes = new HashSet<GemTypes>
        {
            GemTypes.Chocolate,
            GemTypes.Chocolate2,
            GemTypes.Block,
            GemTypes.Chocolate3,
            GemTypes.Chocolate4,
            GemTypes.Chocolate5,
            GemTypes.Chocolate6,
            GemTypes.Chocolate7,
            GemTypes.Food,
            GemTypes.BlockChest,
            GemTypes.LeafBlocker
        };

        /// <summary>
        /// A narrower set than NotSwapableTypes, read only into _isFlyMovable.
        /// </summary>
        public static HashSet<GemTypes> NotFlyMovebleTypes = new HashSet<GemTypes>
        {
            GemTypes.Block,
            GemTypes.Food,
            GemTypes.BlockChest,
            GemTypes.LeafBlocker
        };

        /// <summary>
        /// Holds the same eleven entries as NotSwapableTypes but is read separately into
        /// _isHaveGravity, so an edit to one set does not change the other.
        /// </summary>
        public static HashSet<GemTypes> NoGravityTypes = new HashSet<GemTypes>
        {
            GemTypes.Chocolate,
            GemTypes.Chocolate2,
            GemTypes.Block,
            GemTypes.Chocolate3,
            GemTypes.Chocolate4,
            GemTypes.Chocolate5,
            GemTypes.Chocolate6,
            GemTypes.Chocolate7,
            GemTypes.Food,
            GemTypes.BlockChest,
            GemTypes.LeafBlocker
        };

        /// <summary>
        /// Membership sets _isSpecial for the current type, and IsSpecialOnDestroy checks
        /// TypeOnDestroy against it.
        /// </summary>
        public static HashSet<GemTypes> SpecialTypes = new HashSet<GemTypes>
        {
            GemTypes.Col,
            GemTypes.Diag,
            GemTypes.Row,
            GemTypes.Diamond,
            GemTypes.MultiColor
        };

        /// <summary>
        /// The same five types as SpecialTypes, in a fixed order; a change to one set needs the
        /// same change to the other.
        /// </summary>
        public static List<GemTypes> SpecialTypesL = new List<GemTypes>
        {
            GemTypes.Col,
            GemTypes.Diag,
            GemTypes.Row,
            GemTypes.Diamond,
            GemTypes.MultiColor
        };

        public static HashSet<GemTypes> TypesDestByNeighbors = new HashSet<GemTypes>
        {
            GemTypes.Chocolate,
            GemTypes.Chocolate2,
            GemTypes.Ponchik,
            GemTypes.PonchikDouble,
			GemTypes.Chocolate3,
            GemTypes.Chocolate4,
            GemTypes.Chocolate5,
            GemTypes.Chocolate6,
            GemTypes.Chocolate7,
            GemTypes.Food,
            GemTypes.BlockChest,
        };

        /// <summary>
        /// Read into _isColorful; Thief is counted as colored here.
        /// </summary>
        public static HashSet<GemTypes> GemTypesWithColor = new HashSet<GemTypes>
        {
            GemTypes.Base,
            GemTypes.Col,
            GemTypes.Diag,
            GemTypes.Row,
            GemTypes.Diamond,
            GemTypes.Thief
        };

        /// <summary>
        /// Holds the GemTypesWithColor entries plus MultiColor.
        /// </summary>
        public static HashSet<GemTypes> GemTypesToMulticolarSawp = new HashSet<GemTypes>
        {
            GemTypes.Base,
            GemTypes.Col,
            GemTypes.Diag,
            GemTypes.Row,
            GemTypes.Diamond,
            GemTypes.Thief,
            GemTypes.MultiColor
        };
        //gemtypes with gemcollor but no color on visual
        public static HashSet<GemTypes> GemTypesWithOutColor = new HashSet<GemTypes>
        {
            GemTypes.Hunny,
            GemTypes.Hunny2,
            GemTypes.MultiColor,
            GemTypes.Ponchik,
            GemTypes.PonchikDouble,
            GemTypes.Chocolate,
            GemTypes.Chocolate2,
            GemTypes.Delivery1,
            GemTypes.Delivery2,
            GemTypes.Delivery3,
            GemTypes.Delivery4,

            GemTypes.Cross3,
            GemTypes.Nothing,
            GemTypes.Fake,
            GemTypes.pumpkin,
            GemTypes.DoubleRow,
            GemTypes.TimerBomb,
            GemTypes.Ice1,
            GemTypes.Ice2,
			GemTypes.Ice3,
			GemTypes.Chocolate3,
            GemTypes.Chocolate4,
            GemTypes.Chocolate5,
            GemTypes.Chocolate6,
            GemTypes.Chocolate7,
            GemTypes.Food,
            GemTypes.BlockChest,
            GemTypes.LeafBlocker
        };

        /// <summary>
        /// Read into _isShuffble; IsShuffble adds the Immutable and special-gem checks on top.
        /// </summary>
        public static HashSet<GemTypes> NotShuffleTypes = new HashSet<GemTypes>
        {
			GemTypes.Hunny,
			GemTypes.Hunny2,
			GemTypes.MultiColor,
            GemTypes.Ponchik,
            GemTypes.PonchikDouble,
            GemTypes.Chocolate,
            GemTypes.Chocolate2,
            GemTypes.Delivery1,
            GemTypes.Delivery2,
            GemTypes.Delivery3,
            GemTypes.Delivery4,
            GemTypes.Thief,
            GemTypes.Block,
            GemTypes.Nothing,
			GemTypes.Chocolate3,
            GemTypes.Chocolate4,
            GemTypes.Chocolate5,
            GemTypes.Chocolate6,
            GemTypes.Chocolate7,
            GemTypes.Food,
            GemTypes.BlockChest,
            GemTypes.LeafBlocker
        };

        public static HashSet<GemTypes> DeliveryTypes = new HashSet<GemTypes>
        {
            GemTypes.Delivery1,
            GemTypes.Delivery2,
            GemTypes.Delivery3,
            GemTypes.Delivery4
        };

        /// <summary>
        /// Read into _isIndestructible; it includes all four delivery types.
        /// </summary>
        public static HashSet<GemTypes> IndestructibleTypes = new HashSet<GemTypes>
        {
            GemTypes.Block,
            GemTypes.Delivery1,
            GemTypes.Delivery2,
            GemTypes.Delivery3,
            GemTypes.Delivery4,
            GemTypes.LeafBlocker
        };

        public static HashSet<GemTypes> CreatedGems = new HashSet<GemTypes>
        {
            GemTypes.MultiColor,
            GemTypes.Chocolate,
            GemTypes.Chocolate2,
            GemTypes.Chocolate3,
            GemTypes.Chocolate4,
            GemTypes.Chocolate5,
            GemTypes.Chocolate6,
            GemTypes.Chocolate7,
            GemTypes.Ponchik,
            GemTypes.Col,
            GemTypes.Row,
            GemTypes.Diag,
            GemTypes.Diamond,
            GemTypes.Cross3,
            GemTypes.pumpkin,
            GemTypes.BlockChest
        };

        /// <summary>
        /// The chocolate types in order from Chocolate to Chocolate7, so an index picks a level.
        /// </summary>
        public static GemTypes[] ChocolateLine = new[]
        {
            GemTypes.Chocolate, GemTypes.Chocolate2, GemTypes.Chocolate3, GemTypes.Chocolate4, GemTypes.Chocolate5, GemTypes.Chocolate6, GemTypes.Chocolate7
        };

        public static GemTypes[] CandyLine = new[]
        {
            GemTypes.Ponchik, GemTypes.PonchikDouble
        };

        /// <summary>
        /// X and Y are kept out of JSON; only the two positional constructors and SetRandomFake set
        /// them.
        /// </summary>
        [JsonIgnore]
        public int X;
        [JsonIgnore]
        public int Y;
        /// <summary>
        /// Serialized to JSON; together with GType it decides IsNothing and the view name.
        /// </summary>
        public GemColor GColor;
        /// <summary>
        /// Unity serializes this field directly, which does not run the GType setter, so it does
        /// not refresh the cached flags.
        /// </summary>
        [SerializeField]
        private GemTypes _gType;
        [JsonIgnore]
        private GemTypes _viasualgType;
        /// <summary>
        /// Serialized, and carried along by CopyProperties, Swap and ToNothing (which zeroes it).
        /// </summary>
        public int Timer;
        [JsonIgnore]
        public bool Immutable;
        [JsonIgnore]
        public bool AutoDestruct;
        /// <summary>
        /// CopyProperties copies this value, but Swap does not exchange it.
        /// </summary>
        [JsonIgnore]
        public int AutoDestructQueue;
        [JsonIgnore]
        public bool MarkAsDestoyed;
        [JsonIgnore]
        public bool MarkAsInSearch;
        /// <summary>
        /// Backs DestroyTime, where zero means no time has been set yet.
        /// </summary>
        int _destroyTime;
        [JsonIgnore]
        public bool _IsCreatedByPumpkin;
        /// <summary>
        /// Snapshot of the type before destruction; GetViewName(true) and IsSpecialOnDestroy read
        /// it instead of GType.
        /// </summary>
        [JsonIgnore]
        public GemTypes TypeOnDestroy;
        [JsonIgnore]
        public GemColor ColorOnDestroy;
        [JsonIgnore]
        public GemTypes _InitiatorOfDestroy;
        [JsonIgnore]
        public bool MarkAsNewType;
        [JsonIgnore]
        public bool MarkAsNewColor;
        [JsonIgnore]
        public bool IsFirstMulticolor;
        [JsonIgnore]
        public int FirstMulticolorNumber;
        [JsonIgnore]
        public GemTypes NewType;
        [JsonIgnore]
        public GemColor NewColor;
        [JsonIgnore]
        public bool MarkAsPlayerMove;
        [JsonIgnore]
        public bool SpecialSwapCalculated;
        [JsonIgnore]
        public bool SpecialSwapCalculated_visual;
        [JsonIgnore]
        public bool IsFingerFirst;
        [JsonIgnore]
        public Gem ConnectionGem;
        /// <summary>
        /// Backs MarkAsMovedInStack.
        /// </summary>
        bool _mamis;
        [JsonIgnore]
        public bool ThiefMove;
        [JsonIgnore]
        public bool DestroyBySkill;

        /// <summary>
        /// Cached flags written only by the GType setter; they stay false until GType is first
        /// assigned.
        /// </summary>
        bool _isShuffble;
        bool _isSwapable;
        bool _isFlyMovable;
        bool _isHaveGravity;
        bool _isSpecial;
        bool _isDelivery;
        bool _isIndestructible;
        bool _isColorful;
        /// <summary>
        /// ObscuredInt from the anti-cheat library stores the score in an obscured form in memory.
        /// </summary>
        ObscuredInt _scoreForDestoy = 0;

        /// <summary>
        /// GType goes through its setter here, so the cached flags match the given type.
        /// </summary>
        public Gem(int x, int y, GemColor gcolor, GemTypes gType)
        {
            X = x;
            Y = y;
            GColor = gcolor;
            GType = gType;
        }

        /// <summary>
        /// Builds an empty cell: ToNothing sets the color to NoColor and the type to Nothing.
        /// </summary>
        public Gem(int x, int y)
        {
            X = x;
            Y = y;
            ToNothing();
        }

        /// <summary>
        /// GColor and _gType keep their enum defaults and every cached flag stays false until GType
        /// is assigned.
        /// </summary>
        public Gem()
        {
            X = 0;
            Y = 0;
        }

#region Accessors

        [ExposeProperty]
        public GemTypes GType
        {
            get
            {
                return _gType;
            }
            // Every cached flag is recomputed on each assignment, reading the new value. For
            // example, assigning Block gives swapable, gravity, fly-movable and shuffle all false,
            // indestructible true, and special, delivery and colorful false.
            set
            {
                _gType = value;
                _isSwapable = !NotSwapableTypes.Contains(GType);
                _isHaveGravity = !NoGravityTypes.Contains(GType);
                _isSpecial = SpecialTypes.Contains(GType);
                _isDelivery = DeliveryTypes.Contains(GType);
                _isIndestructible = IndestructibleTypes.Contains(GType);
                _isColorful = GemTypesWithColor.Contains(GType);
                _isShuffble = !NotShuffleTypes.Contains(GType);
                _isFlyMovable = !NotFlyMovebleTypes.Contains(GType);
            }
        }

        [JsonIgnore]
        public GemTypes VisualGType
        {
            get
            {
                return _viasualgType;
            }
            set
            {
                _viasualgType = value;
            }
        }

        [JsonIgnore]
        public int DestroyTime
        {
            get
            {
                return _destroyTime;
            }
            // Keeps the earliest time: any value is accepted while the field is zero, and after
            // that only smaller ones. For example, 5 stores 5, then 7 is ignored, then 3 stores 3.
            // Zero is smaller than any positive time, so assigning 0 resets it.
            set
            {
                if (_destroyTime == 0 || value < _destroyTime) _destroyTime = value;
            }
        }

        [JsonIgnore]
        public bool IsCreatedByPumpkin
        {
            get
            {
                return _IsCreatedByPumpkin;
            }
            set
            {
                _IsCreatedByPumpkin = value;
            }
        }

        [JsonIgnore]
        public GemTypes InitiatorOfDestroy
        {
            get
            {
                return _InitiatorOfDestroy;
            }
            set
            {
                _InitiatorOfDestroy = value;
            }
        }

        [JsonIgnore]
        public ObscuredInt ScoreForDestoy
        {
            get
            {
                return _scoreForDestoy;
            }

            // A BlockChest accepts only zero. For other types zero resets the score and otherwise
            // the larger value wins. For example, 10 stores 10, then 5 is ignored, then 20 stores
            // 20, then 0 clears it.
            set
            {
                if (GType == GemTypes.BlockChest && value != 0)
                    return;

                if (value == 0 || value > _scoreForDestoy)
                    _scoreForDestoy = value;
            }
        }

        [JsonIgnore]
        public bool MarkAsMovedInStack
        {
            get
            {
                return _mamis;
            }

            set
            {
                _mamis = value;
            }
        }


#endregion

        /// <summary>
        /// Clears type, color and the per-move marks. Immutable, NewColor, MarkAsNewColor,
        /// TypeOnDestroy, ColorOnDestroy, ThiefMove, AutoDestructQueue, ScoreForDestoy,
        /// IsCreatedByPumpkin, MarkAsInSearch and MarkAsMovedInStack keep their values. DestroyTime
        /// is reset to 0 through its setter, which accepts zero when the stored time is positive.
        /// </summary>
        public void ToNothing()
        {
            GColor = GemColor.NoColor;
            GType = GemTypes.Nothing;
            VisualGType = GemTypes.Nothing;
            ConnectionGem = null;
            MarkAsNewType = false;
            NewType = GemTypes.Nothing;
            MarkAsDestoyed = false;
            MarkAsPlayerMove = false;
            AutoDestruct = false;
            DestroyTime = 0;
            InitiatorOfDestroy = GemTypes.Nothing;
            Timer = 0;
            DestroyBySkill = false;
            SpecialSwapCalculated = false;
            SpecialSwapCalculated_visual = false;
            IsFingerFirst = false;
        }

        /// <summary>
        /// Both parts must match: a Nothing type that still has a color does not count as empty.
        /// </summary>
        public bool IsNothing()
        {
            return GColor == GemColor.NoColor && GType == GemTypes.Nothing;
        }

        /// <summary>
        /// Passing true names the gem from its destroy snapshot instead of its current color and
        /// type.
        /// </summary>
        public string GetViewName(bool viewDestroed = false)
        {
            return NameByType(viewDestroed ? ColorOnDestroy : GColor, viewDestroed ? TypeOnDestroy : GType);
        }

        /// <summary>
        /// Colorless types return the bare enum name, and all others get a color prefix. For
        /// example, Color1 with Row gives "Color1_Row" and Ponchik gives "Ponchik". Hunny with
        /// AnyColor keeps the prefix, giving "AnyColor_Hunny", even though Hunny is in the
        /// colorless set.
        /// </summary>
        public string NameByType(GemColor color, GemTypes type)
        {
            if (type == GemTypes.Hunny && color == GemColor.AnyColor)
                return color + "_" + type;
            return GemTypesWithOutColor.Contains(type) ? type.ToString() : color + "_" + type;
        }

        /// <summary>
        /// Debug dump; the format placeholders are not in argument order, so an added field needs
        /// the next free index.
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "Gem x_{0} y_{1} \ngColor {2} \ngType {3} \nDestroyType {10} \nDestroyColor {11} \nAutoDestruct {4} \nIsSwapable {5} \nMarkAsNewType {6} \nMarkAsDestoyed {7} \nMarkAsNewColor {15}\nMarkAsPlayerMove {8} \nDestroyTime {9} \nIsImmutable {12} \nNewColor {13} \nNewType {14} \n movedinstack{16}",
               X, Y, GColor, GType, AutoDestruct, IsSwapable(), MarkAsNewType, MarkAsDestoyed, MarkAsPlayerMove, DestroyTime, TypeOnDestroy, ColorOnDestroy, Immutable, NewColor, NewType, MarkAsNewColor, MarkAsMovedInStack);
        }

        /// <summary>
        /// Copies content only. Assigning GType through the setter refreshes this gem's cached
        /// flags, while X, Y, VisualGType and the per-move marks stay as they were.
        /// </summary>
        public void CopyProperties(Gem fromGem)
        {
            GColor = fromGem.GColor;
            GType = fromGem.GType;

            IsCreatedByPumpkin = fromGem.IsCreatedByPumpkin;
            AutoDestruct = fromGem.AutoDestruct;
            AutoDestructQueue = fromGem.AutoDestructQueue;
            TypeOnDestroy = fromGem.TypeOnDestroy;
            ColorOnDestroy = fromGem.ColorOnDestroy;
            ThiefMove = fromGem.ThiefMove;
            Timer = fromGem.Timer;
        }

        /// <summary>
        /// Exchanges the content of two gems while each keeps its own X and Y, so the cells stay in
        /// place and their gems trade places. Both sides' GType setters run, so each cache follows
        /// its new type. AutoDestructQueue is not exchanged.
        /// </summary>
        public void Swap(Gem fromGem)
        {
            var color = GColor;
            GColor = fromGem.GColor;
            fromGem.GColor = color;

            var type = GType;
            GType = fromGem.GType;
            fromGem.GType = type;

            var autoDestruct = AutoDestruct;
            AutoDestruct = fromGem.AutoDestruct;
            fromGem.AutoDestruct = autoDestruct;

            var typeOnDestroy = TypeOnDestroy;
            TypeOnDestroy = fromGem.TypeOnDestroy;
            fromGem.TypeOnDestroy = typeOnDestroy;

            var colorOnDestroy = ColorOnDestroy;
            ColorOnDestroy = fromGem.ColorOnDestroy;
            fromGem.ColorOnDestroy = colorOnDestroy;

            var thiefMove = ThiefMove;
            ThiefMove = fromGem.ThiefMove;
            fromGem.ThiefMove = thiefMove;

            var timer = Timer;
            Timer = fromGem.Timer;
            fromGem.Timer = timer;

            var isCreatedByPumpkin = IsCreatedByPumpkin;
            IsCreatedByPumpkin = fromGem.IsCreatedByPumpkin;
            fromGem.IsCreatedByPumpkin = isCreatedByPumpkin;

        }

        /// <summary>
        /// A value of -1 keeps the current coordinate. No random choice is made here: the cell
        /// always becomes a Fake with NoColor.
        /// </summary>
        public void SetRandomFake(int x = -1, int y = -1)
        {
            ToNothing();
            if (x != -1) X = x;
            if (y != -1) Y = y;
            GColor = GemColor.NoColor;
            GType = GemTypes.Fake;
        }


        /// <summary>
        /// The given type is not checked, and IsDelivery is true only if t is in DeliveryTypes.
        /// </summary>
        public void ToDelivery(GemTypes t)
        {
            ToNothing();
            GColor = GemColor.NoColor;
            GType = t;
        }

        /// <summary>
        /// An Immutable gem never shuffles. A special gem shuffles only when useSpecialGems is
        /// true, and a type in NotShuffleTypes never does.
        /// </summary>
        public bool IsShuffble(bool useSpecialGems)
        {
            return !Immutable && (_isShuffble && (!IsSpecial() || useSpecialGems));
        }

        public bool IsSwapable()
        {
            return _isSwapable;
        }

        public bool IsFlyMovable()
        {
            return _isFlyMovable;
        }

        public bool IsHaveGravity()
        {
            return _isHaveGravity;
        }

        public bool IsSpecial()
        {
            return _isSpecial;
        }

        /// <summary>
        /// TypeOnDestroy has no cached flag, so the set is queried on each call.
        /// </summary>
        public bool IsSpecialOnDestroy()
        {
            return SpecialTypes.Contains(TypeOnDestroy);
        }

        /// <summary>
        /// Returns true only for a Thief whose ThiefMove is false; any other type, or a Thief with
        /// ThiefMove set, gives false.
        /// </summary>
        public bool IsThiefWithMove()
        {
            if (GType != GemTypes.Thief)
                return false;
            if (ThiefMove)
                return false;
                return true;
        }

        public bool IsDelivery()
        {
            return _isDelivery;
        }

        public bool IsIndestructible()
        {
            return _isIndestructible;
        }

        public bool IsColorful()
        {
            return _isColorful;
        }

    }
}
