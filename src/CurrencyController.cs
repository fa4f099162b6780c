/*
 * Keeps the player's lives and soft currency in a persistent singleton, loading both from Eprefs
 * in Awake and writing each change back while broadcasting a Messenger event. Spending methods
 * check the balance, subtract through the Money setter and log analytics, and several of them open
 * the money shop window when the balance is short. The static Buyed applies a store purchase by
 * finding its BuysEnum value in the tables at the bottom, which decide whether it grants currency,
 * lives, a higher life cap or a dress flag. Time data sits in prefs keys: "HpTime" is stamped when
 * lives leave or reach the cap, and "HpUnlimEnd" holds when unlimited lives stop.
 */
using System.Collections.Generic;
using Assets.Scipts.SelriRex.UI;
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Purchasing;


public class CurrencyController : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; Buyed checks it for null before touching lives or
    /// currency.
    /// </summary>
    public static CurrencyController Instance;
    private ObscuredInt _hp;
    private ObscuredInt _money;
    public const int StartMoneyCount = 0;
    
    /// <summary>
    /// The continue price starts at 20 and rises by _priceIncrementContinueGame for each continue
    /// already bought; see GetPriceContinueGame.
    /// </summary>
    private ObscuredInt _priceForContinueGame = 20;
    private ObscuredInt _priceIncrementContinueGame = 10;


    /// <summary>
    /// Per-unit prices; BuySkill multiplies them by the count bought and grants three charges per
    /// unit.
    /// </summary>
    public Dictionary<Skills, ObscuredInt> PriceForSkill = new Dictionary<Skills, ObscuredInt>()
    {
        {Skills.SLopata, 50},
        {Skills.SKozel, 100},
        {Skills.SMagicWand, 125},
        {Skills.SPanda, 125},
        {Skills.SSvin, 90},
        {Skills.SKistochka, 75}
    };

    
    /// <summary>
    /// Lock costs 0, so buying it passes the balance check whenever the balance is not negative.
    /// </summary>
    public Dictionary<Busters, ObscuredInt> PriceForBuster = new Dictionary<Busters, ObscuredInt>()
    {
        {Busters.Lock, 0},
        {Busters.BBum, 40},
        {Busters.BBlini, 60},
        {Busters.BMulticolor, 70},
    };


    /// <summary>
    /// Read by GetWheelTurnsCost; Start has no entry here and is treated as free there.
    /// </summary>
    public Dictionary<WheelType, ObscuredInt> PriceForWheelTurns = new Dictionary<WheelType, ObscuredInt>()
    {
        {WheelType.Wood, 10},
        {WheelType.Stone, 19},
        {WheelType.Gold, 49},
    };

    

    
    
    #region GAME CURRENCIES
    
    
    
    /// <summary>
    /// CheckStarFix runs before Instance is assigned, but its Money++ goes through the setter, so
    /// the grant is still persisted and broadcast.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Debug.Log("Awake CurrencyController");

            // The fallback of 5 matches the base cap in MaxHp.
            _hp = Eprefs.GetInt("HpCount", 5);
            _money = Eprefs.GetInt("MoneyCount", StartMoneyCount);

            CheckStarFix();
            
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy(this) removes only this component, so the duplicate's GameObject stays in
            // the scene.
            Destroy(this);
        }
    }
    
    

    
    
    
    /// <summary>
    /// A base cap of 5 plus the stored "MaxHpIncrease"; after the LifeMaxIncrease purchase stores
    /// 2, the cap is 7. It is static so DefaultPrefsData and Buyed can use it without an instance.
    /// </summary>
    public static ObscuredInt MaxHp()
    {
        int increase = 5;
        return increase + Eprefs.GetInt("MaxHpIncrease", 0);
    }

    
    public ObscuredInt Hp
        {
            get
            {
                return _hp;
            }
            set
            {
                
                ObscuredInt maxhp = MaxHp();
                // Stamps "HpTime" when the player was exactly at the cap and is losing lives,
                // which records when lives first fell below the cap.
                if (maxhp - _hp == 0 && _hp > value)
                {
                    Eprefs.SetInt("HpTime", (int)TormenexStatic.GetCurTime());
                }

                _hp = value;
                
                // Only the lower bound is clamped; bought life packs can push Hp above MaxHp.
                if (_hp < 0)
                {
                    _hp = 0;
                }
                
                // While at or above the cap, every set refreshes the stamp, so "HpTime" follows
                // the current time until a life is lost.
                if (_hp >= maxhp)
                {
                    Eprefs.SetInt("HpTime", (int)TormenexStatic.GetCurTime());
                }

                // Unlike Money, this persists and broadcasts on every set, even when the value has
                // not changed.
                Eprefs.SetInt("HpCount", _hp);
                Messenger.Broadcast(GameEvents.ChangeHp.ToString(), _hp);
            }
        }

    /// <summary>
    /// Adds r lives without passing the cap. With cap 5, Hp 3 and r 4, the sum 7 exceeds 5, so Hp
    /// lands on 5 through SetMaxHp. When Hp is already above the cap (from a life pack), it is left
    /// as it is.
    /// </summary>
    public void RestoreByTime(int r)
    {
        if (Hp > MaxHp())
        {
            return;
        }

        if (Hp + r > MaxHp())
        {
            SetMaxHp();
        }
        else
        {
            Hp = Hp + r;
        }
    }
    


    public bool IsMaxHp()
    {
        return Hp >= MaxHp();
    }



    /// <summary>
    /// Counts the started attempt in "LoseInRow" before anything else, then spends one life unless
    /// unlimited lives are active. It returns true only when a life was actually taken.
    /// </summary>
    public bool DecreaseByStart()
    {
        Eprefs.UpdateInt("LoseInRow", 1);
        
        //при активной бесконечной жизни HP не убавляем
        if (TimeToEndInfinityLife() > 0)
        {
            // During unlimited lives the counter is refilled to the cap instead of being
            // decreased.
            SetMaxHp();

            return false;
        }

        Hp -= 1;
        
        return true;
    }


    /// <summary>
    /// With the values above, the price is 20 plus 10 for each continue GameLoader reports as
    /// bought; after two continues it is 40.
    /// </summary>
    public ObscuredInt GetPriceContinueGame()
    {
        return _priceForContinueGame + GameLoader.Instance.ContinueGameBuyed * _priceIncrementContinueGame;
    }

    /// <summary>
    /// A positive result means unlimited lives are active. With the default of 0 for "HpUnlimEnd",
    /// the result is minus the current time, so they count as inactive.
    /// </summary>
    public float TimeToEndInfinityLife()
    {
        double curTime = TormenexStatic.GetCurTime();
        
        ObscuredInt hpEnd = Eprefs.GetInt("HpUnlimEnd", 0);

        int remainingTime = hpEnd - (int) curTime;
        return remainingTime;
    }


    /// <summary>
    /// A one-time grant: if level 100 has any stars and the SK.FixStar100LevelAdded flag is not yet
    /// set, it sets the flag and adds 1 currency. The flag is checked first, so the grant does not
    /// repeat while the flag stays set.
    /// </summary>
    public void CheckStarFix()
    {

        Debug.Log("CHECK STAR FIX 1");
        if (ObscuredPrefs.GetBool(SK.FixStar100LevelAdded))
        {
            return;
        }
        
        Debug.Log("CHECK STAR FIX 2");
        if (Eprefs.GetInt("LevelStars_100", 0) > 0)
        {
            Debug.Log("CHECK STAR FIX 3");

            ObscuredPrefs.SetBool(SK.FixStar100LevelAdded, true);
            Money++;
        }

    }
    
    
    
    
    
    public ObscuredInt Money
    {
        get
        {
            return _money;
        }
        
        set
        {
            // Unchanged values are skipped, so assigning the same amount neither persists nor
            // broadcasts.
            if (_money == value)
            {
                return;
            }

            _money = value;
            
            Eprefs.SetInt("MoneyCount", _money);
            Messenger.Broadcast(GameEvents.ChangeMoney.ToString(), _money);
        }
    }



    /// <summary>
    /// Start is free, and Wood, Stone and Gold come from PriceForWheelTurns; any other value falls
    /// through to 0.
    /// </summary>
    public ObscuredInt GetWheelTurnsCost(WheelType wheelType)
    {
        Debug.Log("GET: " + wheelType);
        switch (wheelType)
        {
            case (WheelType.Start):
                return 0;
            
            case (WheelType.Wood):
                return PriceForWheelTurns[wheelType];
            
            case (WheelType.Stone):
                return PriceForWheelTurns[wheelType];
            
            case (WheelType.Gold):
                return PriceForWheelTurns[wheelType];
        }

        return 0;
    }

    public bool CanWithdrawWheelTurn_check(WheelType wheelType)
    {
        return GetWheelTurnsCost(wheelType) <= Money;
    }
    
    /// <summary>
    /// Charges and returns true when the turn is affordable; otherwise it opens BuyMoney and
    /// returns false without charging.
    /// </summary>
    public bool CanWithdrawWheelTurn_withdraw(WheelType wheelType)
    {
        if (CanWithdrawWheelTurn_check(wheelType))
        {
            Money -= GetWheelTurnsCost(wheelType);
            return true;
        }

        WindowManager.instance.OpenWindow(WindowNames.BuyMoney);
        return false;
    }




    /// <summary>
    /// Unlike BuySkill, a short balance returns false without opening the shop window. The
    /// analytics event logs the balance after the charge.
    /// </summary>
    public bool BuyAdditioanlTurns()
    {
        if (Money - GetPriceContinueGame() < 0)
        {
            return false;
        }

        Money -= GetPriceContinueGame();
        AnalyticController.Instance.LogEvent(AnalyticEvents.CandySpend.ToString(),   new Dictionary<string, string>()
            {{"lvl",GameLoader.Instance.Level.ToString()},{"source","turns"},{"money",Money.ToString()},{"life",Hp.ToString()}});

        return true;
    }
    
    
    
    /// <summary>
    /// A flat price; as a public field of a MonoBehaviour it can be set per component in the Unity
    /// Inspector.
    /// </summary>
    public int RechargeTimerBombs = 30;
    public bool BuyRechargeTimeBombs()
    {
        if (Money - RechargeTimerBombs < 0)
        {
            return false;
        }

        Money -= RechargeTimerBombs;
        AnalyticController.Instance.LogEvent(AnalyticEvents.CandySpend.ToString(),   new Dictionary<string, string>()
            {{"lvl",GameLoader.Instance.Level.ToString()},{"source","timerbomb"},{"money",Money.ToString()},{"life",Hp.ToString()}});

        return true;
    }



    /// <summary>
    /// Charges price times count and adds three charges per unit. For example, two SKozel cost 200
    /// and pass 6 under "Skill_SKozel". A short balance opens BuyMoney and charges nothing.
    /// </summary>
    public bool BuySkill(Skills skill, int countToBuy = 1)
    {
        if (Money - PriceForSkill[skill] * countToBuy < 0)
        {
            WindowManager.instance.OpenWindow(WindowNames.BuyMoney);
            return false;
        }
        
        Money -= PriceForSkill[skill] * countToBuy;
        Eprefs.UpdateInt("Skill_" + skill, countToBuy * 3);
        Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(), skill);

        AnalyticController.Instance.LogEvent(AnalyticEvents.BuySkill.ToString(),   new Dictionary<string, string>()
            {{"lvl",GameLoader.Instance.Level.ToString()},{"skill",skill.ToString()},{"count",(countToBuy*3).ToString()},{"price",PriceForSkill[skill].ToString()}});
        AnalyticController.Instance.LogEvent(AnalyticEvents.CandySpend.ToString(),   new Dictionary<string, string>()
            {{"lvl",GameLoader.Instance.Level.ToString()},{"source","skill"},{"money",Money.ToString()},{"life",Hp.ToString()}});

        return true;
    }



    /// <summary>
    /// Goes through the Hp setter, so the value is persisted, broadcast and the "HpTime" stamp
    /// refreshed.
    /// </summary>
    public void SetMaxHp()
    {
        Hp = MaxHp();
    }



    /// <summary>
    /// The same flow as BuySkill, for boosters: two BBlini cost 120 and pass 6 under
    /// "Buster_BBlini".
    /// </summary>
    public bool BuyBuster(Busters buster, int countToBuy = 1)
    {
        if (Money - PriceForBuster[buster] * countToBuy < 0)
        {
            WindowManager.instance.OpenWindow(WindowNames.BuyMoney);
            return false;
        }
        
        Money -= PriceForBuster[buster] * countToBuy;
        Eprefs.UpdateInt("Buster_" + buster, countToBuy * 3);
        Messenger.Broadcast(GameEvents.ChangeBusterCount.ToString(), buster);
        
        // Boosters are bought before a level, so both events take the level from "LevelSelectToLoad".
        AnalyticController.Instance.LogEvent(AnalyticEvents.BuyBuster.ToString(),   new Dictionary<string, string>()
            {{"lvl",Eprefs.GetInt("LevelSelectToLoad", 1).ToString()},{"buster",buster.ToString()},{"count",(countToBuy*3).ToString()},{"price",PriceForBuster[buster].ToString()}});
        
        AnalyticController.Instance.LogEvent(AnalyticEvents.CandySpend.ToString(),   new Dictionary<string, string>()
            {{"lvl",Eprefs.GetInt("LevelSelectToLoad", 1).ToString()},{"source","buster"},{"money",Money.ToString()},{"life",Hp.ToString()}});


        return true;
    }




    /// <summary>
    /// Static so a store callback can apply a purchase without an instance. When Instance is null,
    /// the currency and life increments are skipped but the pref writes for the unlimited-life end,
    /// the cap increase and the dress flags still happen. isDoubled doubles the pack amount, so
    /// CoinsPack2 gives 270.
    /// </summary>
    public static void Buyed(BuysEnum curItem, bool isDoubled = false)
    {
        //деньги
        if (MoneyBuys.Contains(curItem))
        {
            if (Instance != null)
            {
                Instance.Money += isDoubled 
                                  ? BuyListCount[curItem] * 2 
                                  : BuyListCount[curItem] ;
            }

            //бесконечные (сердца)
            if (curItem == BuysEnum.CoinsPack5 || curItem == BuysEnum.CoinsPack6)
            {
                int time = 7200; //2 часа
                // The end time is overwritten, not extended, so a second purchase restarts the
                // period from the current time.
                int hpUnlinim = (int) TormenexStatic.GetCurTime() + time;
                Eprefs.SetInt("HpUnlimEnd",hpUnlinim);

                if (Instance != null)
                {
                    Instance.SetMaxHp();
                }
            }
            
            
        }
        
        //баночки (здоровья)
        else if (LifeBuys.Contains(curItem))
        {
            if (Instance != null)
            {
                Instance.Hp += isDoubled 
                    ? BuyListCount[curItem] * 2 
                    : BuyListCount[curItem];
            }
        }

        //максимально здоровье
        else if (LifeMaxBuys.Contains(curItem))
        {
            // Applied once: if an increase is already stored, a repeat purchase or restore changes
            // nothing. Lives are refilled only when they are below the new cap.
            if ( Eprefs.GetInt("MaxHpIncrease", 0) == 0)
            {
                Eprefs.SetInt("MaxHpIncrease", BuyListCount[curItem]);
                
                if (Instance != null && Instance.Hp < MaxHp()) Instance.SetMaxHp();
            }
        }
        
        else if (curItem == BuysEnum.DressPack)
        {
            // DressPack has its own flag and is handled before the loop below, so it never reaches
            // that loop.
            Eprefs.SetInt("MashaBuyPack", 1);
        }

        else
        {
            // The key suffix is the dress's position in DressEnums plus one: Dress1 writes suffix
            // 1 and Dress6 suffix 6. Suffix 0 is the default skin that DefaultPrefsData sets.
            for (var i = 0; i < DressEnums.Count; i++)
            {
                var dress = DressEnums[i];
                if (dress == curItem)
                {
                    Eprefs.SetInt("MashaBuySkin_"+(i+1), 1);
                    break;
                }
            }
        }
    }
    
    
    #endregion
    
    
    
    
    
    #region IAP Managment

    /// <summary>
    /// Which of the lists and tables below hold a value decides how Buyed applies its purchase.
    /// </summary>
    public enum BuysEnum
    {
        CoinsPack1,
        CoinsPack2,
        CoinsPack3,
        CoinsPack4,
        CoinsPack5,
        CoinsPack6,

        StarterPack,

        Lifepack1,
        Lifepack2,
        Lifepack3,

        LifeMaxIncrease,

        Dress1,
        Dress2,
        Dress3,
        Dress4,
        Dress5,
        Dress6,

        DressPack
    }
    
    /// <summary>
    /// The amount each purchase grants: currency for the coin packs and StarterPack, lives for the
    /// life packs and the cap increase for LifeMaxIncrease. Dress items have no entry, and Buyed's
    /// branches never look them up.
    /// </summary>
    public static Dictionary<BuysEnum, int> BuyListCount = new Dictionary<BuysEnum, int>
    {
        //МЯУслишки
        {BuysEnum.CoinsPack1, 25},
        {BuysEnum.CoinsPack2, 135},
        {BuysEnum.CoinsPack3, 275},
        {BuysEnum.CoinsPack4, 585},
        {BuysEnum.CoinsPack5, 1525},
        {BuysEnum.CoinsPack6, 3350},
        
        //Стартовый пак
        {BuysEnum.StarterPack, 135},
        
        //здоровье
        {BuysEnum.Lifepack1, 5},
        {BuysEnum.Lifepack2, 11},
        {BuysEnum.Lifepack3, 30},
        
        {BuysEnum.LifeMaxIncrease, 2},
    };

    /// <summary>
    /// Maps each item to the item whose UI entry it reuses; StarterPack reuses CoinsPack2, which
    /// grants the same 135.
    /// </summary>
    public static Dictionary<BuysEnum, BuysEnum> View = new Dictionary<BuysEnum, BuysEnum>
        {   
            //кнопка - UI перевязка
            {BuysEnum.CoinsPack1, BuysEnum.CoinsPack1},
            {BuysEnum.CoinsPack2, BuysEnum.CoinsPack2},
            {BuysEnum.CoinsPack3, BuysEnum.CoinsPack3},
            {BuysEnum.CoinsPack4, BuysEnum.CoinsPack4},
            {BuysEnum.CoinsPack5, BuysEnum.CoinsPack5},
            {BuysEnum.CoinsPack6, BuysEnum.CoinsPack6},
            
            {BuysEnum.StarterPack, BuysEnum.CoinsPack2},
            
            {BuysEnum.Lifepack1, BuysEnum.Lifepack1},
            {BuysEnum.Lifepack2, BuysEnum.Lifepack2},
            {BuysEnum.Lifepack3, BuysEnum.Lifepack3},
            
            {BuysEnum.LifeMaxIncrease, BuysEnum.LifeMaxIncrease}
        };

    /// <summary>
    /// Buyed treats every entry here as a currency grant, so StarterPack adds 135 currency.
    /// </summary>
    public static List<BuysEnum> MoneyBuys = new List<BuysEnum>
    {
        BuysEnum.CoinsPack1,
        BuysEnum.CoinsPack2,
        BuysEnum.CoinsPack3,
        BuysEnum.CoinsPack4,
        BuysEnum.CoinsPack5,
        BuysEnum.CoinsPack6,
        
        BuysEnum.StarterPack
    };
    
    
    public static List<BuysEnum> LifeBuys = new List<BuysEnum>
    {
        BuysEnum.Lifepack1,
        BuysEnum.Lifepack2,
        BuysEnum.Lifepack3
    };
    
    public static List<BuysEnum> LifeMaxBuys = new List<BuysEnum>
    {
        BuysEnum.LifeMaxIncrease,
    };

    //Имена в сторе гугла
    public static Dictionary<BuysEnum, BuyItem> BuyList = new Dictionary<BuysEnum, BuyItem>()
    {
        {BuysEnum.CoinsPack1, new BuyItem("com.garvelix.jamday_candies25")},
        {BuysEnum.CoinsPack2, new BuyItem("com.garvelix.jamday_candies135")},
        {BuysEnum.CoinsPack3, new BuyItem("com.garvelix.jamday_candies275")},
        {BuysEnum.CoinsPack4, new BuyItem("com.garvelix.jamday_candies585")},
        {BuysEnum.CoinsPack5, new BuyItem("com.garvelix.jamday_candies1525")},
        {BuysEnum.CoinsPack6, new BuyItem("com.garvelix.jamday_candies3350")},
        
        {BuysEnum.Lifepack1, new BuyItem("com.garvelix.jamday_life5")},
        {BuysEnum.Lifepack2, new BuyItem("com.garvelix.jamday_life11")},
        {BuysEnum.Lifepack3, new BuyItem("com.garvelix.jamday_life30")},
        
        {BuysEnum.StarterPack, new BuyItem("com.garvelix.jamday_starter")},
        {BuysEnum.LifeMaxIncrease, new BuyItem("com.garvelix.jamday_lifeto7",ProductType.NonConsumable)},
        
        {BuysEnum.Dress1, new BuyItem("com.garvelix.jamday_mashadress1",ProductType.NonConsumable)},
        {BuysEnum.Dress2, new BuyItem("com.garvelix.jamday_mashadress2",ProductType.NonConsumable)},
        {BuysEnum.Dress3, new BuyItem("com.garvelix.jamday_mashadress3",ProductType.NonConsumable)},
        {BuysEnum.Dress4, new BuyItem("com.garvelix.jamday_mashadress4",ProductType.NonConsumable)},
        {BuysEnum.Dress5, new BuyItem("com.garvelix.jamday_mashadress5",ProductType.NonConsumable)},
        {BuysEnum.Dress6, new BuyItem("com.garvelix.jamday_mashadress6",ProductType.NonConsumable)},
        {BuysEnum.DressPack, new BuyItem("com.garvelix.jamday_mashadress_pack",ProductType.NonConsumable)},
        
    };

    /// <summary>
    /// Pairs a store product id with its Unity IAP product type. The type defaults to Consumable;
    /// in BuyList only LifeMaxIncrease and the dress items are NonConsumable.
    /// </summary>
    public class BuyItem
    {
        // ReSharper disable once InconsistentNaming
        public string StoreId;
        public ProductType ProdType;

        public BuyItem(string storeId,ProductType prodType = ProductType.Consumable)
        {
            ProdType = prodType;
            StoreId = storeId;
        }
        
        public override string ToString()
        {
            return string.Format("id {0} type {1} ",StoreId,ProdType);
        }
    }



    /// <summary>
    /// Buyed derives the skin key suffix from each entry's position here, so reordering the list
    /// changes which flag a purchase sets.
    /// </summary>
    public static List<BuysEnum> DressEnums = new List<BuysEnum>()
    {
        BuysEnum.Dress1,
        BuysEnum.Dress2,
        BuysEnum.Dress3,
        BuysEnum.Dress4,
        BuysEnum.Dress5,
        BuysEnum.Dress6,
        
        BuysEnum.DressPack
    };

    
    #endregion
}
