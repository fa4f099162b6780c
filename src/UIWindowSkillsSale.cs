/*
 * Offers a skill bundle for in-game money at a discount chosen by the player's A/B test group.
 * Init computes the prices, opens the window when the start conditions hold and refreshes the
 * countdown badge. CutsomActivate stamps the start time the first time the offer is shown. Saved
 * SkillsSalePackDone is 0 while the offer is open, 1 after purchase and -1 after expiry, and
 * SkillsSalePackIn marks an offer that is running.
 */
using System.Collections.Generic;
using Assets.Helpers;
using CodeStage.AntiCheat.ObscuredTypes;
using Kamgam;
using UnityEngine;
using UnityEngine.Purchasing;

public class UIWindowSkillsSale : SimpleWindow {
    //init ui
    public UILabel DefaultPrice;
    public UILabel SalePrice;
    public UILabel SalteText;


    private ObscuredInt _defaultPrice = 490;
    private ObscuredInt _salePrice = 490;

    /// <summary>
    /// Discount percent for each A/B group; the saved group value indexes this array, so it must be
    /// 0, 1 or 2.
    /// </summary>
    private ObscuredInt[] _sales = {75,75,75};

    private bool _isLocolazedPrice = false;

    protected override void Init()
    {
        base.Init();
        // Integer math: 490 * (100 - 75) / 100 = 12250 / 100 = 122.
        _salePrice = (int) _defaultPrice * (100 - (int) _sales[(int) Eprefs.GetInt(SK.InAbTestGroupPrefix + (int)InABTest.inAppSkillSaleNum)]) / 100;
        // The localized text gets the discount percent as its format argument.
        SalteText.text = string.Format(I2.Loc.ScriptLocalization.Get(LK.SkillSaleText),(int)_sales[(int) Eprefs.GetInt(SK.InAbTestGroupPrefix + (int)InABTest.inAppSkillSaleNum)]);
        SalePrice.text = _salePrice.ToString();
        DefaultPrice.text = (_defaultPrice).ToString();
        if (CheckStartConditions())
        {
            StartSale();
        }

        CheckShowBageConditions();
    }

    protected override void Destroyed()
    {
        base.Destroyed();
    }


    public void BuyComplect()
    {
        // The charge is _salePrice; without enough money the money shop opens instead.
        if (CurrencyController.Instance.Money >= _salePrice)
        {
            CurrencyController.Instance.Money -= _salePrice;
            Eprefs.UpdateInt("Skill_"+ Skills.SLopata,+10);
            Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(),Skills.SLopata);
            Eprefs.UpdateInt("Skill_"+ Skills.SSvin,+3);
            Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(),Skills.SSvin);
            Eprefs.UpdateInt("Skill_"+ Skills.SKozel,+ 3);
            Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(),Skills.SKozel);
            Eprefs.UpdateInt("Skill_"+ Skills.SMagicWand, + 2);
            Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(),Skills.SMagicWand);
            Eprefs.UpdateInt("Skill_"+ Skills.SKistochka,+ 2);
            Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(),Skills.SKistochka);


            // A time of -1 hides the offer badge, and setting Done to 1 keeps CheckStartConditions
            // false from now on.
            Messenger.Broadcast(GameEvents.ShowOfferBage.ToString(), -1, (int)OffersNums.SaleSkills);
            Debug.Log("AnalyticEvents.SaleDone");
            Eprefs.SetInt(SK.SkillsSalePackDone,1);
            AnalyticController.Instance.LogEvent(AnalyticEvents.SaleDone.ToString(), new Dictionary<string, string>
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {"saleid", ((int)OffersNums.SaleSkills) + ""}
            });
        }
        else
        {
            WindowManager.instance.OpenWindow(WindowNames.BuyMoney);
        }
    }
    
    /// <summary>
    /// Starts only when neither this nor the starter offer is running, the offer was never bought
    /// or expired, and the highest level reached is above 40.
    /// </summary>
    private bool CheckStartConditions()
    {
        if ((bool) Eprefs.GetBool(SK.SkillsSalePackIn) == true)
            return false;
        if ((bool) Eprefs.GetBool(SK.StarterSalePackIn) == true)
            return false;
        if ((int) Eprefs.GetInt(SK.SkillsSalePackDone) == 0)
        {
            if ((int) Eprefs.GetInt("LevelMaxReached") > 40)
            {
                return true;
            }
        }
        return false;
    }

    private void CheckShowBageConditions()
    {
        if (((bool) Eprefs.GetBool(SK.SkillsSalePackIn) == true))
        {
            if ((int) Eprefs.GetInt(SK.SkillsSalePackDone) == 0)
            {
                // Remaining time is the start time plus 43200 minus now. While it is positive the
                // badge shows it; otherwise the expiry is logged and Done is set to -1, which
                // blocks any restart.
                var timeForBage = 43200 + (int) Eprefs.GetInt(SK.SkillsSalePackTime) - TormenexStatic.GetCurTime();
                if (timeForBage > 0)
                {
                    Messenger.Broadcast(GameEvents.ShowOfferBage.ToString(), (int) timeForBage,(int)OffersNums.SaleSkills);
                }
                else
                {
                    AnalyticController.Instance.LogEvent(AnalyticEvents.SaleExpired.ToString(), new Dictionary<string, string>
                    {
                        {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                        {"money", CurrencyController.Instance.Money.ToString()},
                        {"life", CurrencyController.Instance.Hp.ToString()},
                        {"num", ((int)OffersNums.SaleSkills) + ""}
                    });
                    Eprefs.SetBool(SK.SkillsSalePackIn, false);
                    Eprefs.SetInt(SK.SkillsSalePackDone, -1);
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
        // True only when no offer is running yet, so this branch starts it by stamping the time
        // and setting the running flag before the badge check. Opening the window while the offer
        // runs is logged as a badge click.
        if (CheckStartConditions())
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.SaleShow.ToString(), new Dictionary<string, string>
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {"num", ((int)OffersNums.SaleSkills) + ""}
            });
            Eprefs.SetInt(SK.SkillsSalePackTime, (int) TormenexStatic.GetCurTime());
            Eprefs.SetBool(SK.SkillsSalePackIn, true);
            CheckShowBageConditions();
        }
        else
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.SaleBageClick.ToString(), new Dictionary<string, string>
            {
                {"lvlmax", Eprefs.GetInt("LevelMaxReached") + ""},
                {"money", CurrencyController.Instance.Money.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {"num", ((int)OffersNums.SaleSkills) + ""}
            });
        }
    }

}
