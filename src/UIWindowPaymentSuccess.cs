/*
 * Handles a successful shop purchase by recording that something, and which kind, was bought, then
 * showing the item's sprite. The reward itself is granted in CutsomDeActivate, so it arrives when
 * the window closes, with _isDoubled passed to CurrencyController.Buyed.
 */
using System;
using UnityEngine;

public class UIWindowPaymentSuccess : SimpleWindow
{
    public UISprite SpriteBuyItem;
    private bool _isDoubled;

    private CurrencyController.BuysEnum _curItem;

    public UIWindowPaymentSuccess()
    {
    }

    protected override void Init()
    {
        base.Init();
        Messenger.AddListener<CurrencyController.BuysEnum>(BuyEvents.BuyFromShopSuccessful.ToString(), SuccessfulTransaction);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener<CurrencyController.BuysEnum>(BuyEvents.BuyFromShopSuccessful.ToString(), SuccessfulTransaction);
    }

    private void SuccessfulTransaction(CurrencyController.BuysEnum item)
    {
        _isDoubled = false;
        Eprefs.SetBool(SK.IsSomthingBuy, true);
        // Doubled only for the first money purchase or the first life purchase ever. The flags are
        // saved before the View check, so an item without a view still sets them.
        if (CurrencyController.MoneyBuys.Contains(item) && !Eprefs.GetBool(SK.IsMoneyBuy, false))
        {
            Eprefs.SetBool(SK.IsMoneyBuy, true);
            _isDoubled = true;
        }
        if (CurrencyController.LifeBuys.Contains(item) && !Eprefs.GetBool(SK.IsLifeBuy, false))
        {
            Eprefs.SetBool(SK.IsLifeBuy, true);
            _isDoubled = true;
        }

        // Items with no sprite in CurrencyController.View stop here, so the window does not open
        // for them.
        if (!CurrencyController.View.ContainsKey(item))
        {
            return;
        }

        ActivateThis(false);
        SpriteBuyItem.spriteName = CurrencyController.View[item].ToString();
        _curItem = item;
    }

    /// <summary>
    /// On close, logs the purchase and grants the stored item.
    /// </summary>
    protected override void CutsomDeActivate()
    {
        base.CutsomDeActivate();
        AnalyticController.Instance.LogEvent(AnalyticEvents.PurchaseRecived.ToString(),
                new System.Collections.Generic.Dictionary<string, string> { { "item", _curItem.ToString() }, { "lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString() },
                        { "money", CurrencyController.Instance.Money.ToString() },
                        { "life", CurrencyController.Instance.Hp.ToString() },
                        { "lostrow", Eprefs.GetInt("LoseInRow", 0).ToString()} });
        CurrencyController.Buyed(_curItem, _isDoubled);
    }
}
