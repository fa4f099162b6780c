/*
 * Button logic that broadcasts the BuyItem event with the chosen ItemToBuy for shop listeners to
 * handle.
 */
using UnityEngine;
using Assets.Scripts.Match3;

public class UIEcButtonBuyFromShop : MonoBehaviour, IDoLogic{
	public CurrencyController.BuysEnum ItemToBuy;

	
	public void DoLogic() {
		Messenger.Broadcast<CurrencyController.BuysEnum>(BuyEvents.BuyItem.ToString(), ItemToBuy);
	}

public int PriorityOrder = 1;
public int Priority {
	get {return PriorityOrder;}
	set {PriorityOrder = value;}
}
}
