/*
 * On click, adds 50 to the stored "MoneyCount" value, saves it and broadcasts the new amount with
 * the ChangeMoney event.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UIButtonAddMoney : MonoBehaviour
{
    private void OnClick()
    {
        ObscuredInt curMoney = Eprefs.GetInt("MoneyCount", 0);
        curMoney += 50;
        Eprefs.SetInt("MoneyCount", curMoney);
        Messenger.Broadcast(GameEvents.ChangeMoney.ToString(), curMoney);
    }

}
