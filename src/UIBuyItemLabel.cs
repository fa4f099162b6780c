using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using UnityEngine.Purchasing;

public class UIBuyItemLabel : MonoBehaviour
{
    public CurrencyController.BuysEnum PurchaseId;
    public UILabel LabelPrice;
    public Localize DestroyComponent;

    private bool _isLocolazedPrice;
    
    void Awake()
    {
        if (LabelPrice == null)
        {
            LabelPrice = gameObject.GetComponent<UILabel>();
        }
        
        SetTerm();
    }

    public void SetTerm()
    {
        string s = "_an";
#if UNITY_ANDROID
        s = "_an";
#endif
        DestroyComponent.SetTerm(CurrencyController.BuyList[PurchaseId].StoreId + s);
        _isLocolazedPrice = false;
        Reload();
    }
    
    void OnEnable()
    {
        Messenger.AddListener(BuyEvents.EngineIsInit.ToString(), Reload);
        if (PurchaseControllerUnity.IsInitialised)
        {
            Reload();
        }
    }

    void OnDisable()
    {
        Messenger.RemoveListener(BuyEvents.EngineIsInit.ToString(), Reload);
    }

    void Reload()
    {
        if (_isLocolazedPrice)
            return;
        
        if (!PurchaseControllerUnity.IsInitialised)
        {
            return;
        }
        
        _isLocolazedPrice = true;
        foreach (var prod in PurchaseControllerUnity.MController.products.all)
        {
            if (prod.availableToPurchase && CurrencyController.BuyList[PurchaseId].StoreId == prod.definition.id)
            {
                LabelPrice.text = prod.metadata.localizedPriceString;
                break;
            }
        }
    }
}
