/*
 * Runs the starter-pack store offer. Prices first come from localized text and are replaced by
 * store prices once the purchase engine is initialised. A successful StarterPack purchase marks
 * the offer done. Init opens the window when the start conditions hold, and CutsomActivate stamps
 * the start time and raises the running flag. Saved StarterSalePackDone is 0 before the first
 * offer, 1 once bought and negative after expiry, and a countdown badge is broadcast while the
 * offer runs.
 */
using System.Collections.Generic;
using Assets.Helpers;
using Kamgam;
using UnityEngine;
using UnityEngine.Purchasing;

public class UIWindowStarterPack : SimpleWindow {
    //init ui
    public CurrencyController.BuysEnum DefaultItem;
    public CurrencyController.BuysEnum SaleItem;
    public UILabel DefaultPrice;
    public UILabel SalePrice;
    public UILabel CountLolipop;

    private bool _isLocolazedPrice = false;

    protected override void Init()
    {
        base.Init();
        string postFix = "_an";

        // Fallback labels from localization, keyed by the store id plus "_an", used until Reload
        // gets the store prices.
        SalePrice.text = I2.Loc.ScriptLocalization.Get(CurrencyController.BuyList[SaleItem].StoreId + postFix);
        DefaultPrice.text = I2.Loc.ScriptLocalization.Get(CurrencyController.BuyList[DefaultItem].StoreId + postFix);
        // If the engine isn't ready yet, the EngineIsInit message runs Reload later; otherwise
        // Reload runs just below.
        Messenger.AddListener(BuyEvents.EngineIsInit.ToString(), Reload);
        Messenger.AddListener<CurrencyController.BuysEnum>(BuyEvents.BuyFromShopSuccessful.ToString(), SuccessfulTransaction);
        CountLolipop.text = CurrencyController.BuyListCount[SaleItem].ToString();
        if (PurchaseControllerUnity.IsInitialised)
        {
            Reload();
        }
        if (CheckStartConditions())
        {
            StartSale();
        }
        CheckShowBageConditions();
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener(BuyEvents.EngineIsInit.ToString(), Reload);
        Messenger.RemoveListener<CurrencyController.BuysEnum>(BuyEvents.BuyFromShopSuccessful.ToString(), SuccessfulTransaction);
    }

    private void SuccessfulTransaction(CurrencyController.BuysEnum item)
    {
        // Only the StarterPack item affects this offer; other purchases are ignored here.
        if (item == CurrencyController.BuysEnum.StarterPack)
        {
            Eprefs.SetInt(SK.StarterSalePackDone, 1);
            
            var numBage = ((int) Eprefs.GetInt(SK.StarterSalePackDone) == -1) ? (int)OffersNums.SaleNewStarter : (int)OffersNums.SaleStarter;
            Messenger.Broadcast(GameEvents.ShowOfferBage.ToString(), -1, numBage);
            AnalyticController.Instance.LogEvent(AnalyticEvents.SaleDone.ToString(), new Dictionary<string, string>
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {"saleid", numBage.ToString()}
            });
        }
    }

    private void Reload()
    {
        // Runs at most once per instance, and only after the purchase controller is initialised.
        if (_isLocolazedPrice)return;
        if (!PurchaseControllerUnity.IsInitialised)return;
        _isLocolazedPrice = true;
        foreach (Product prod in PurchaseControllerUnity.MController.products.all)
        {
            if (prod.availableToPurchase)
            {
                if (CurrencyController.BuyList[SaleItem].StoreId == prod.definition.id)
                {
                    // The store price replaces the fallback text, and the Localize component is
                    // removed so localization no longer sets this label.
                    SalePrice.text = prod.metadata.localizedPriceString;

                    var loc=SalePrice.GetComponent<I2.Loc.Localize>();
                    if (loc != null)
                    {
                        Destroy(loc);
                    }

                }
                if (CurrencyController.BuyList[DefaultItem].StoreId == prod.definition.id)
                {
                    DefaultPrice.text =   prod.metadata.localizedPriceString;
                    var loc=DefaultPrice.GetComponent<I2.Loc.Localize>();
                    if (loc != null)
                    {
                        Destroy(loc);
                    }

                }
            }
        }
    }
    /// <summary>
    /// Order matters: a purchase of this pack, any earlier purchase, or a running skills or starter
    /// offer blocks the start. A fresh offer (Done 0) starts when money is 19 or less or the
    /// highest level is above 19. After the first expiry (Done -1) it restarts once 604800 has
    /// passed and the level is above 36. For example, a start of 1000 and a now of 700000 give
    /// 604800 + 1000 - 700000 = -94200.
    /// </summary>
    private bool CheckStartConditions()
    {
        if ((int) Eprefs.GetInt(SK.StarterSalePackDone) == 1)
            return false;
        if ((bool) Eprefs.GetBool(SK.IsSomthingBuy) == true)
            return false;
        if ((bool) Eprefs.GetBool(SK.SkillsSalePackIn) == true)
            return false;
        if ((bool) Eprefs.GetBool(SK.StarterSalePackIn) == true)
            return false;
        
        
        if ((int) Eprefs.GetInt(SK.StarterSalePackDone) == 0)
        {
            if ((int) CurrencyController.Instance.Money <= 19 || (int) Eprefs.GetInt("LevelMaxReached") > 19)
                return true;
        }

        if ((int) Eprefs.GetInt(SK.StarterSalePackDone) == -1)
        {
            var timeForBage = 604800 + (int) Eprefs.GetInt(SK.StarterSalePackTime) - TormenexStatic.GetCurTime();
            if (timeForBage < 0 && (int) Eprefs.GetInt("LevelMaxReached") > 36)
                return true;
        }
        return false;
    }

    private void CheckShowBageConditions()
    {
        if ((bool) Eprefs.GetBool(SK.StarterSalePackIn) == true)
        {
            if ((int) Eprefs.GetInt(SK.StarterSalePackDone) == 0)
            {
                // Remaining badge time is the start time plus 43200 minus now. Once it runs out,
                // the expiry is logged, the running flag is cleared and Done moves to a negative
                // value.
                var timeForBage = 43200 + (int) Eprefs.GetInt(SK.StarterSalePackTime) - TormenexStatic.GetCurTime();
                if (timeForBage > 0)
                {
                    Messenger.Broadcast(GameEvents.ShowOfferBage.ToString(), (int) timeForBage,
                        ((int) Eprefs.GetInt(SK.StarterSalePackDone) == -1) ? (int)OffersNums.SaleNewStarter : (int)OffersNums.SaleStarter);
                }
                else
                {
                    AnalyticController.Instance.LogEvent(AnalyticEvents.SaleExpired.ToString(), new Dictionary<string, string>
                    {
                        {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                        {"money", CurrencyController.Instance.Money.ToString()},
                        {"life", CurrencyController.Instance.Hp.ToString()},
                        {"num", ((int) Eprefs.GetInt(SK.StarterSalePackDone) == -1) ? (int)OffersNums.SaleNewStarter +"" : (int)OffersNums.SaleStarter +""}
                    });
                    Eprefs.SetBool(SK.StarterSalePackIn, false);
                    Eprefs.SetInt(SK.StarterSalePackDone, (int) Eprefs.GetInt(SK.StarterSalePackDone) == -1 ? -2 : -1);
                }
            }
        }
    }

    private void StartSale()
    {
        ActivateThis(true);
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        if (CheckStartConditions())
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.SaleShow.ToString(), new Dictionary<string, string>
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {
                    "num",
                    ((int) Eprefs.GetInt(SK.StarterSalePackDone) == -1) ? (int)OffersNums.SaleNewStarter + "" : (int)OffersNums.SaleStarter + ""
                    }
            });
            // This stamp feeds both the 43200 badge window and the 604800 restart wait.
            Eprefs.SetInt(SK.StarterSalePackTime, (int) TormenexStatic.GetCurTime());
            Eprefs.SetBool(SK.StarterSalePackIn, true);
            CheckShowBageConditions();
        }
        else
        {
            // The offer is already running or cannot start, so opening the window is logged as a
            // badge click.
            AnalyticController.Instance.LogEvent(AnalyticEvents.SaleBageClick.ToString(), new Dictionary<string, string>
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {
                    "num",
                    ((int) Eprefs.GetInt(SK.StarterSalePackDone) == -1) ? (int)OffersNums.SaleNewStarter + "" : (int)OffersNums.SaleStarter + ""
                    }
            });
        }
    }
}
