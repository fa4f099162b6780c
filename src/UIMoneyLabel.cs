/*
 * Shows the latest ChangeMoney value, easing toward it. Awake shows the current money at once.
 * Each event sets a new target and restarts the timer, and Update moves the shown value until it
 * equals the target.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UIMoneyLabel : MonoBehaviour
{
    public UILabel MoneyLabel;
    int _curMoney;
    int _curRealMoney;
    public float TimeToReach = 1;
    float _curTime;


    void Awake()
    {
        Messenger.AddListener<ObscuredInt>(GameEvents.ChangeMoney.ToString(), SetNewMoney);
        _curMoney = (int) CurrencyController.Instance.Money;
        _curRealMoney = _curMoney;
        _curTime = 0;
        MoneyLabel.text = _curMoney.ToString();
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<ObscuredInt>(GameEvents.ChangeMoney.ToString(), SetNewMoney);
    }

    void SetNewMoney(ObscuredInt newMoney)
    {
        _curRealMoney = newMoney;
        _curTime = 0;
    }

    void Update()
    {
        if(_curMoney == _curRealMoney)
            return;
        _curTime += Time.deltaTime;
        // SmoothStep starts from the value already reached and uses elapsed time / TimeToReach;
        // once that ratio reaches 1 it returns the target, so with TimeToReach 1 the label lands
        // within about a second.
        _curMoney = (int)Mathf.SmoothStep(_curMoney, _curRealMoney, _curTime / TimeToReach);
        MoneyLabel.text = _curMoney.ToString();
    }
}
