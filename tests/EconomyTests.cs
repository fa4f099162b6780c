using System.Linq;
using Assets.Scripts.Match3;
using Player;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Coins, the shop, the store's purchases, the timed offers and restore, in the Game scene as
/// player/ builds it. The store stand-in answers every purchase unpaid unless the test itself
/// pays the next one.
/// </summary>
public class EconomyTests
{
    private const string Popups = GameTests.Popups;
    private const string SkillRow = "UI Root/WINDOW MainGameView Group 1/Skills/";
    private const string Shop = Popups + "WINDOW BuyMoney Group 5/";
    private const string Badge = Popups + "SaleBage/BageContent/";

    /// <summary>
    /// Both properties read the live singletons on each call, so they always show the current game
    /// and balance.
    /// </summary>
    private static GameController Gc { get { return GameTests.Gc; } }
    private static int Money { get { return CurrencyController.Instance.Money; } }

    /// <summary>
    /// Order matters: the store and prefs are reset first, then the coins and extra keys are
    /// written and saved, and only then is the level started with keepPrefs so the scene loads
    /// these values.
    /// </summary>
    private static void Start(int coins, params (string key, int value)[] prefs)
    {
        TestStore.Reset();
        TestSetup.FreshPrefs();
        PlayerPrefs.SetInt("MoneyCount", coins);
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
        PlayerPrefs.Save();
        GameTests.StartLevel(keepPrefs: true);
    }

    /// <summary>
    /// Looks up the store product mapped to the item through BuyList and returns its localized
    /// price, so shop labels are compared with what the store reports.
    /// </summary>
    private static string Price(CurrencyController.BuysEnum item)
    {
        return PurchaseControllerUnity.MController.products.WithID(CurrencyController.BuyList[item].StoreId).metadata.localizedPriceString;
    }

    /// <summary>The seconds of a countdown shown as hh:mm:ss.</summary>
    private static int Seconds(string hms)
    {
        // Expects exactly three fields, for example "11:59:30" gives 39600 + 3540 + 30 = 43170.
        var p = hms.Split(':').Select(int.Parse).ToArray();
        return p[0] * 3600 + p[1] * 60 + p[2];
    }

    private static bool IsOpen(string window)
    {
        // Matches by window name string, for windows such as BuyMoney or TimerBomb, unlike
        // GameTests.IsOpen which takes a WindowNames value.
        return Game.OpenWindows().Any(w => w.WindowNameString == window);
    }

    /// <summary>A skill bought from its HUD button and buy window.</summary>
    private static void BuySkill(Skills skill)
    {
        // The first click opens the skill's buy window from its empty HUD slot, and the second
        // buys from it. When the coins fall short, the shop opens instead.
        Game.Execute("click " + SkillRow + "Skill" + skill + "/ZeroSkill/ButtonBuy");
        Game.Execute("click " + Popups + "WINDOW BuySkill" + skill + " Group 4/ButtonBuy");
    }

    [Fact]
    public void TheCoinLabelShowsTheStoredCoinsAndFollowsTheirChanges()
    {
        Start(60);

        BuySkill(global::Skills.SKozel);
        Assert.True(IsOpen("BuyMoney"), "100 coins are more than the 60 stored");
        Assert.Equal("60", GameTests.Text(Shop + "MoneyLabel"));

        // SLopata goes through: 60 drops to 10, so it cost 50 and granted three uses, and the
        // still-open shop label follows.
        BuySkill(global::Skills.SLopata);

        Assert.Equal(10, Money);
        Assert.Equal(3, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Equal("10", GameTests.Text(Shop + "MoneyLabel"));
    }

    [Fact]
    public void ATapOnABoosterSlotWithNoStockOpensItsBuyWindowWhichBuysThatBooster()
    {
        TestStore.Reset();
        GameLoader.Instance = null; // a run that has played no level yet
        // With no BBlini stock, Booster1 shows its locked background, and a tap on it opens the
        // buy popup.
        TestSetup.StartMenu(("MoneyCount", 70), ("Buster_BBlini", 0));
        const string select = Popups + "WINDOW LevelSelect Group 2/";
        const string buy = Popups + "WINDOW BoosterPopUp Group 4/";
        Game.Execute("click UI Root/WINDOW ChapterSelect Group 0/Map/ChaptersGrid/Chapter0/Path/LevelPos0/LevelIcon(Clone)");
        Assert.Equal("BBlini", Game.Find(select + "Boosters/Booster1/BonusIcon").GetComponent<UISprite>().spriteName);

        Game.Execute("click " + select + "Boosters/Booster1/BonusBgUnLock");
        Assert.True(GameTests.IsOpen(WindowNames.BoosterPopUp));
        Assert.Equal("BBlini_buy", Game.Find(buy + "IconOfBuster").GetComponent<UISprite>().spriteName);
        Assert.Equal(CurrencyController.Instance.PriceForBuster[Busters.BBlini].ToString(), GameTests.Text(buy + "PriceLabel"));
        Game.Execute("click " + buy + "ButtonBuy");

        // The buy takes the booster's price, grants three, and returns to level select, where the
        // slot's count label reads 3.
        Assert.Equal(70 - CurrencyController.Instance.PriceForBuster[Busters.BBlini], Money);
        Assert.Equal(3, PlayerPrefs.GetInt("Buster_BBlini"));
        Assert.False(GameTests.IsOpen(WindowNames.BoosterPopUp));
        Assert.True(GameTests.IsOpen(WindowNames.LevelSelect));
        Assert.Equal("3", GameTests.Text(select + "Boosters/Booster1/CountBusters"));
    }

    [Fact]
    public void ATimerBombLossOpensTheRechargeWindowAndCoinsBuyARechargeOrAContinue()
    {
        Start(40);
        var prices = CurrencyController.Instance;

        // Bombs whose timers run out on the next move.
        foreach (var gem in Gc.CurrentBoard) gem.Timer = 1;
        // After the recharge every timer is reset to this maximum, which the check on the largest
        // timer confirms.
        Gc.CurLevelSettings.TimerBombMax = 5;
        GameTests.PlayAMove();
        Assert.Equal(LoosesTypes.TimerBomb, Gc.Ltype);
        Assert.True(IsOpen("TimerBomb"));
        Assert.False(GameTests.IsOpen(WindowNames.EndTurns));
        Game.Execute("click " + Popups + "WINDOW TimerBomb Group 2/ButtonBuy");
        // 40 coins less the recharge leaves 10, as the later check shows, so the recharge cost 30.
        Assert.Equal(40 - prices.RechargeTimerBombs, Money);
        Assert.Equal(5, Gc.CurrentBoard.Cast<Gem>().Max(g => g.Timer));
        Assert.Equal(GameState.CanMove, Gc.CurGameState);

        // Goals out of reach and one turn left, so the next move loses by turns and opens
        // EndTurns.
        foreach (var goal in Gc.FirstRecipe) goal.CountItem = 1000;
        Gc.CurLevelSettings.TurnToLoose = Gc.CurrentTurn + 1;
        GameTests.PlayAMove();
        Assert.True(GameTests.IsOpen(WindowNames.EndTurns));
        Game.Execute("click " + Popups + "WINDOW EndTurns Group 2/ButtonBonus/ButtonBuy");

        // The 10 coins left cannot pay for the continue, so the shop opens and the game stays
        // lost.
        Assert.True(IsOpen("BuyMoney"), "a continue costs " + prices.GetPriceContinueGame() + " and 10 coins are left");
        Assert.Equal(10, Money);
        Assert.Equal(GameState.Loose, Gc.CurGameState);
    }

    [Fact]
    public void TheShopSellsPacksAtStorePricesAndGrantsOnlyWhatIsPaid()
    {
        Start(30);
        BuySkill(global::Skills.SKozel);
        // The store came up in the menu scene, before this one.
        var pack = Shop + "Grid/Shop Imte CoinsPack2/";
        Assert.Equal(Price(CurrencyController.BuysEnum.CoinsPack2), GameTests.Text(pack + "ButtonBuy/Price"));
        // The pack's usual 135 coins are doubled to 270 on its first purchase.
        Assert.Equal("135", GameTests.Text(pack + "SaleView/SaleDefCount"));
        Assert.Equal("270", GameTests.Text(pack + "SaleView/SaleNewCount"));
        var lives = Shop + "Grid/Shop Imte Lifepack3/";
        Assert.Equal(Price(CurrencyController.BuysEnum.Lifepack3), GameTests.Text(lives + "ButtonBuy/Price"));
        Assert.Empty(Game.Find(Shop).GetComponentsInChildren<UIEcButtonIOSRestore>());

        // The store answers unpaid, so the Payment window shows the failure and the coins stay at
        // 30.
        Game.Execute("click " + pack + "ButtonBuy");
        Assert.True(GameTests.IsOpen(WindowNames.Payment));
        Assert.Equal("The purchase failed.", GameTests.Text(Popups + "WINDOW Payment Group 6/FailedBuy/Message"));
        Assert.Equal(30, Money);
        Game.Execute("click " + Popups + "WINDOW Payment Group 6/ButtonClose");

        // Only the next purchase is paid. The coins arrive only when PaymentSuccess is confirmed:
        // 30 + 270 = 300.
        TestStore.PayNextPurchase();
        Game.Execute("click " + pack + "ButtonBuy");
        Assert.True(IsOpen("PaymentSuccess"));
        Assert.False(GameTests.IsOpen(WindowNames.Payment));
        Assert.Equal(30, Money);
        Game.Execute("click " + Popups + "WINDOW PaymentSuccess Group 6/ButtonOk");
        Assert.Equal(30 + 2 * 135, Money);

        TestStore.PayNextPurchase();
        Game.Execute("click " + pack + "ButtonBuy");
        Game.Execute("click " + Popups + "WINDOW PaymentSuccess Group 6/ButtonOk");
        // The second paid pack grants the plain 135, for 435 in all.
        Assert.Equal(300 + 135, Money);

        int hp = CurrencyController.Instance.Hp;
        TestStore.PayNextPurchase();
        Game.Execute("click " + lives + "ButtonBuy");
        Game.Execute("click " + Popups + "WINDOW PaymentSuccess Group 6/ButtonOk");
        Assert.Equal(hp + 2 * 30, (int)CurrencyController.Instance.Hp);
    }

    [Fact]
    public void OffersOpenOnTheirConditionsCountDownOnTheBadgeAndExpire()
    {
        Start(0);
        Assert.True(Eprefs.GetBool(SK.StarterSalePackIn), "the starter pack opened for a player with few coins");
        // The store's prices: the pack's own as the old price beside the sale's.
        var starter = Popups + "WINDOW SaleWindow Group 7/";
        Assert.Equal(Price(CurrencyController.BuysEnum.CoinsPack2), GameTests.Text(starter + "DefaultPrice"));
        Assert.Equal(Price(CurrencyController.BuysEnum.StarterPack), GameTests.Text(starter + "SalePrice"));
        Assert.NotEqual(GameTests.Text(starter + "DefaultPrice"), GameTests.Text(starter + "SalePrice"));
        // Adding Time.time turns the label into the time left as seen from scene start, a value
        // that should hold steady as the countdown runs.
        var left = Seconds(GameTests.Text(Badge + "TimeLabel")) + Time.time;
        // Twelve hours from the offer's start, a few seconds into the start's settling.
        Assert.InRange(left, 43190, 43215);
        Assert.NotNull(Game.Find(Badge + "ViewSaleStarter"));
        Game.Execute("wait 60");
        // The badge counts down in a float of some 43000 s, which rounds each frame's step by a few percent.
        Assert.InRange(Seconds(GameTests.Text(Badge + "TimeLabel")) + Time.time, left - 8, left + 8);

        // Twelve hours pass, but for five seconds, before the game starts again.
        PlayerPrefs.SetInt(SK.StarterSalePackTime, PlayerPrefs.GetInt(SK.StarterSalePackTime) - 43200 + 5);
        GameTests.StartLevel(keepPrefs: true);
        Assert.False(GameTests.IsOpen(WindowNames.SaleWindow));
        Game.Execute("wait 5");
        Assert.Null(Game.Find(Badge + "TimeLabel"));
        // And the last seconds too.
        PlayerPrefs.SetInt(SK.StarterSalePackTime, PlayerPrefs.GetInt(SK.StarterSalePackTime) - 6);
        GameTests.StartLevel(keepPrefs: true);
        Assert.Equal(-1, PlayerPrefs.GetInt(SK.StarterSalePackDone));
        Assert.False(GameTests.IsOpen(WindowNames.SaleWindow));
        Assert.Null(Game.Find(Badge + "TimeLabel"));

        // Past level 40, and with the starter pack marked done, the skills sale opens instead.
        Start(500, ("LevelMaxReached", 41), (SK.CurVersionUpdate, 1), (SK.StarterSalePackDone, 1));
        Assert.True(Eprefs.GetBool(SK.SkillsSalePackIn), "the skills sale opened past level 40");
        var sale = Popups + "WINDOW SkillsSale Group 7/";
        Game.Execute("click " + sale + "ButtonClose");
        Assert.False(GameTests.IsOpen(WindowNames.SkillsSale));
        Game.Execute("click " + Badge + "ButtonOpen");
        Assert.True(GameTests.IsOpen(WindowNames.SkillsSale), "the badge's tap opens the skills sale again");
        Assert.Equal("122", GameTests.Text(sale + "SalePrice"));
        Assert.NotNull(Game.Find(Badge + "ViewSaleSkills"));
        // Buying the sale costs 122 coins, grants SLopata ten uses and removes the badge's timer.
        Game.Execute("click " + sale + "ButtonBuy");
        Assert.Equal(500 - 122, Money);
        Assert.Equal(10, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Null(Game.Find(Badge + "TimeLabel"));
    }
}
