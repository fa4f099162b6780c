/*
 * Shows a waiting panel when a BuyItem message arrives. It swaps to the failure panel on
 * BuyFromShopFaild, or on its own once 15 seconds pass with the window still open.
 */
using System.Collections;
using UnityEngine;

public class UIWindowPayment : SimpleWindow
{
    public GameObject StartBuy;
    public GameObject FailedBuy;

    public UIWindowPayment()
    {
    }

    protected override void Init()
    {
        base.Init();
        Messenger.AddListener<CurrencyController.BuysEnum>(BuyEvents.BuyItem.ToString(), StartTransaction);
        Messenger.AddListener(BuyEvents.BuyFromShopFaild.ToString(), FaildTransaction);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener<CurrencyController.BuysEnum>(BuyEvents.BuyItem.ToString(), StartTransaction);
        Messenger.RemoveListener(BuyEvents.BuyFromShopFaild.ToString(), FaildTransaction);
    }

    private void StartTransaction(CurrencyController.BuysEnum item)
    {
        ActivateThis(false);
        NGUITools.SetActive(StartBuy, true);
        NGUITools.SetActive(FailedBuy, false);
        StartCoroutine(WaitError());
    }
    
    private void FaildTransaction()
    {
        NGUITools.SetActive(FailedBuy,true);
        NGUITools.SetActive(StartBuy, false);
    }

    IEnumerator WaitError()
    {
        // WaitForSeconds follows Time.timeScale, so the 15 s is game time.
        yield return new WaitForSeconds(15);
        if (IsActive)
        {
            FaildTransaction();
        }
    }
}
