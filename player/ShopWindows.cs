using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The economy's part of a scene: the store's controller (one for the whole run), the coins shop
    /// (BuyMoney) with its coin and life packs, the payment windows, the windows that coins buy in (boosters, the
    /// timer-bomb recharge), the timed offers and their badge. Scenes call Build on their popups
    /// root before they wake it.
    /// </summary>
    public static class ShopWindows
    {
        /// <summary>The money packs of the BuyMoney shop, in the order it lists them (the life packs follow).</summary>
        public static readonly CurrencyController.BuysEnum[] CoinPacks =
        {
            CurrencyController.BuysEnum.CoinsPack1, CurrencyController.BuysEnum.CoinsPack2, CurrencyController.BuysEnum.CoinsPack3,
            CurrencyController.BuysEnum.CoinsPack4, CurrencyController.BuysEnum.CoinsPack5, CurrencyController.BuysEnum.CoinsPack6
        };

        /// <summary>Builds the economy's windows under popups and returns the offers' badge (the menu's
        /// chapter map takes it as its Bage). The badge comes before the offers, which show their time
        /// on it as they wake.</summary>
        public static UISaleBage Build(Transform popups)
        {
            Store();
            var badge = SaleBage(popups);
            Shop(popups);
            Payment(popups);
            BuyBuster(popups);
            TimerBomb(popups);
            StarterPack(popups);
            SkillsSale(popups);
            return badge;
        }

        /// <summary>The store's controller: made on the first scene of a run and kept across scenes,
        /// with the A/B test of store ids applied before it asks the store for its products.</summary>
        private static void Store()
        {
            if (Object.FindObjectOfType<PurchaseControllerUnity>() != null) return;
            var store = Player.Build.Obj("PurchaseController");
            Player.Build.Add<AbTestPurchases>(store, a => a.PurchasesForAbTest = CoinPacks.ToArray());
            Player.Build.Add<PurchaseControllerUnity>(store);
            Player.Build.Wake(store);
        }

        /// <summary>A label that shows the stored coins and follows their changes.</summary>
        public static UIMoneyLabel CoinLabel(Transform parent, string name = "MoneyLabel")
        {
            var go = Player.Build.Obj(name, parent);
            var label = go.AddComponent<UILabel>();
            return Player.Build.Add<UIMoneyLabel>(go, m => m.MoneyLabel = label);
        }

        private static Localize LocalizedLabel(Transform parent, string name)
        {
            var go = Player.Build.Obj(name, parent);
            go.AddComponent<UILabel>();
            return go.AddComponent<Localize>();
        }

        private static UILabel Label(Transform parent, string name, string text = null)
        {
            var label = Player.Build.Obj(name, parent).AddComponent<UILabel>();
            if (text != null) label.text = text;
            return label;
        }

        private static void Shop(Transform popups)
        {
            var shop = Player.Build.Window<SimpleWindow>(popups, WindowNames.BuyMoney, 5);
            CoinLabel(shop.transform);
            var grid = Player.Build.Obj("Grid", shop.transform);
            var uiGrid = grid.AddComponent<UIGrid>();
            Player.Build.Add<CreateShop>(grid, c =>
            {
                c.Grid = uiGrid;
                c.ShopItems = CoinPacks.Concat(CurrencyController.LifeBuys).Concat(CurrencyController.LifeMaxBuys).ToList();
                c.ShopItemPrefab = ShopItemPrefab();
            });
            // Below a holder, as the window switches its direct children on when it opens: the button's own
            // choice to hide stands.
            Player.Build.Button(Player.Build.Obj("Restore", shop.transform).transform, "ButtonRestore", typeof(UIEcButtonIOSRestore));
            Player.Build.Button(shop.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>A tile of the shop: its pack's icon, name and count (or the doubled count of a first
        /// purchase), and a buy button with the store's price.</summary>
        private static GameObject ShopItemPrefab()
        {
            return Player.Build.Prefab("ShopItem", p =>
            {
                var buy = Player.Build.Button(p.transform, "ButtonBuy", typeof(UIEcButtonBuyFromShop));
                var priceGo = Player.Build.Obj("Price", buy.transform);
                var price = priceGo.AddComponent<UILabel>();
                var priceTerm = priceGo.AddComponent<Localize>();
                var unibill = Player.Build.Add<UIBuyItemLabel>(priceGo, u =>
                {
                    u.LabelPrice = price;
                    u.DestroyComponent = priceTerm;
                });
                var defaultView = Player.Build.Obj("DefaultView", p.transform);
                var saleView = Player.Build.Obj("SaleView", p.transform);
                Player.Build.Add<CreateShopItem>(p, item =>
                {
                    item.BuyButton = buy.GetComponent<UIEcButtonBuyFromShop>();
                    item.IconSprite = Player.Build.Obj("Icon", p.transform).AddComponent<UISprite>();
                    item.BuyLabel = LocalizedLabel(buy.transform, "BuyLabel");
                    item.DescriptionLabel = LocalizedLabel(p.transform, "Description");
                    item.UnibillLabel = unibill;
                    item.DefaultView = defaultView;
                    item.Count = Label(defaultView.transform, "Count");
                    item.SaleView = saleView;
                    item.SaleDefCount = Label(saleView.transform, "SaleDefCount");
                    item.SaleNewCount = Label(saleView.transform, "SaleNewCount");
                });
            });
        }

        /// <summary>The payment window (waiting for the store, then failed) and the success window that
        /// grants the pack as it closes.</summary>
        private static void Payment(Transform popups)
        {
            var payment = Player.Build.Window<UIWindowPayment>(popups, WindowNames.Payment, 6, w =>
            {
                w.StartBuy = Player.Build.Obj("StartBuy", w.transform);
                Label(w.StartBuy.transform, "Message", "Waiting for the store...");
                w.FailedBuy = Player.Build.Obj("FailedBuy", w.transform);
                Label(w.FailedBuy.transform, "Message", "The purchase failed.");
            });
            Player.Build.Button(payment.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));

            var success = Player.Build.Window<UIWindowPaymentSuccess>(popups, WindowNames.None, 6);
            success.WindowNameString = "PaymentSuccess";
            Player.Build.Button(success.transform, "ButtonOk", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The booster buy window that the level select opens for a slot with no stock: it buys
        /// the booster that the slot's SelectBuster broadcast names.</summary>
        private static void BuyBuster(Transform popups)
        {
            var window = Player.Build.Window<UIWindowBuyBuster>(popups, WindowNames.BoosterPopUp, 4);
            Player.Build.Button(window.transform, "ButtonBuy", window, "BuyBuster");
            Player.Build.Button(window.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        private static void TimerBomb(Transform popups)
        {
            var window = Player.Build.Window<UIWindowTimerBomb>(popups, WindowNames.None, 2, w =>
            {
                w.RecipeGrid = Player.Build.Obj("RecipeGrid", w.transform).AddComponent<UIGrid>();
                w.Reciepts = Player.Build.Many<RecipeView>(w.RecipeGrid.transform, "Goal", 4);
                // As the scene's label reads: CurrencyController's price of a recharge.
                w.RechargePrice = Label(w.transform, "RechargePrice", "30");
            });
            window.WindowNameString = "TimerBomb";
            Player.Build.Button(window.transform, "ButtonBuy", window, "BuyRecharge");
            // Giving up: the loss window in place of this one.
            var giveUp = Player.Build.Obj("ButtonGiveUp", window.transform);
            giveUp.AddComponent<BoxCollider>();
            giveUp.AddComponent<UIButtonWindowActivate>().WindowToActivate = WindowNames.Loose;
        }

        /// <summary>The starter pack: a real-money pack of the CoinsPack2 size, shown beside that pack's
        /// price.</summary>
        private static void StarterPack(Transform popups)
        {
            var window = Player.Build.Window<UIWindowStarterPack>(popups, WindowNames.SaleWindow, 7, w =>
            {
                w.DefaultItem = CurrencyController.BuysEnum.CoinsPack2;
                w.SaleItem = CurrencyController.BuysEnum.StarterPack;
                w.DefaultPrice = LocalizedLabel(w.transform, "DefaultPrice").GetComponent<UILabel>();
                w.SalePrice = LocalizedLabel(w.transform, "SalePrice").GetComponent<UILabel>();
            });
            Player.Build.Button(window.transform, "ButtonBuy", typeof(UIEcButtonBuyFromShop))
                .GetComponent<UIEcButtonBuyFromShop>().ItemToBuy = CurrencyController.BuysEnum.StarterPack;
            Player.Build.Button(window.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        private static void SkillsSale(Transform popups)
        {
            var window = Player.Build.Window<UIWindowSkillsSale>(popups, WindowNames.SkillsSale, 7);
            Player.Build.Button(window.transform, "ButtonBuy", window, "BuyComplect");
            Player.Build.Button(window.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>The offers' badge: a countdown with one view per offer (OffersNums, 1-based), and a
        /// tap that opens the offer's window.</summary>
        private static UISaleBage SaleBage(Transform popups)
        {
            var go = Player.Build.Obj("SaleBage", popups);
            var content = Player.Build.Obj("BageContent", go.transform);
            return Player.Build.Add<UISaleBage>(go, b =>
            {
                b.BageContent = content;
                b.TimeLabel = Label(content.transform, "TimeLabel");
                b.SaleImage = Player.Build.Obj("SaleImage", content.transform).AddComponent<UISprite>();
                b.ViewOffer = System.Enum.GetValues(typeof(OffersNums)).Cast<OffersNums>()
                    .Select(n => Player.Build.Obj("View" + n, content.transform)).ToArray();
                Player.Build.Button(content.transform, "ButtonOpen", b, "OpenSaleWindow");
            });
        }
    }
}
