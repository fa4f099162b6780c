/*
 * Shows a countdown badge for a timed sale offer. A ShowOfferBage message with a positive time
 * starts the countdown, selects the offer view for that sale number and shows the badge. Update
 * counts down and formats hh:mm:ss; on expiry it logs an analytics event and hides the badge.
 * SetChapter moves the badge under that chapter's anchor and ties its visibility to whether the
 * countdown is running.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Random = UnityEngine.Random;

public class UISaleBage : MonoBehaviour
{
    public UILabel TimeLabel;
    public GameObject BageContent;
    public UISprite SaleImage;
    public Transform[] PositionsPerChapter;
    public GameObject[] ViewOffer;

    private float _secToLife;
    private bool _updatetimer;
    private int _saleNum;

    /// <summary>
    /// The offer numbers (OffersNums) to their windows: both starter packs share SaleWindow.
    /// </summary>
    private Dictionary<int, WindowNames> _winDictionary = new Dictionary<int, WindowNames>() 
    {
        {1, WindowNames.SaleWindow},
        {2, WindowNames.SaleWindow},
        {3, WindowNames.SkillsSale}
    };
    
    void Awake()
    {
        Messenger.AddListener<int, int>(GameEvents.ShowOfferBage.ToString(), ShowBage);
        BageContent.SetActive(_updatetimer);
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener<int, int>(GameEvents.ShowOfferBage.ToString(), ShowBage);
    }

    void ShowBage(int time, int saleNum)
    {
        Debug.Log("Show bage " + time + " saleNum " + saleNum);
        if (time > 0)
        {
            _updatetimer = true;
            _secToLife = time;
            _saleNum = saleNum;
            // saleNum is 1-based, so sale 1 selects ViewOffer[0]. A value of 0 or above the array
            // length falls outside the array.
            TormenexStatic.ToogleElements(ViewOffer, ViewOffer[saleNum-1]);
            BageContent.SetActive(true);         
        }
        else
        {
            BageContent.SetActive(false);
        }
    }

    public void HideBage()
    {
        BageContent.SetActive(false);
    }
    
    public void SetChapter(int chap)
    {
        TormenexStatic.SetToParent(BageContent, PositionsPerChapter[chap]);
        BageContent.SetActive(_updatetimer);         
    }
    
    public void OpenSaleWindow()
    {
        // Only sale numbers 1 to 3 have an entry in _winDictionary.
        WindowManager.instance.OpenWindow(_winDictionary[_saleNum], false);
    }

    void Update()
    {
        if (_updatetimer)
        {
            _secToLife -= Time.deltaTime;
            if (_secToLife <= 0)
            {
                AnalyticController.Instance.LogEvent(AnalyticEvents.SaleExpired.ToString(), new Dictionary<string, string>()
                {
                    {"lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString()},
                    {"money", CurrencyController.Instance.Money.ToString()},
                    {"life", CurrencyController.Instance.Hp.ToString()},
                    {"snum", _saleNum.ToString()},

                });
                _updatetimer = false;
                BageContent.SetActive(false);
            }
            
            // minutes holds whole hours here. For example, 3725 s gives 1 hour, then 2 minutes and
            // 5 seconds, shown as 01:02:05.
            var minutes = (int)_secToLife / 3600;
            var sec = (int)(_secToLife - minutes * 3600) / 60;
            TimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", minutes, sec, (int)(_secToLife- minutes * 3600 - sec*60));
        }
    }
}
