/*
 * Turns time spent away from the game, as measured by server time, into wheel-of-fortune turns,
 * and lets the player spend them on a weighted random draw. OnGetTimeFromServer gets the time
 * through Messenger and stores it in checkServTime. It then works out pending wood and chain turns
 * without committing them, and opens the window when there are any. GetOffLineRewards later reruns
 * the sums from checkServTime, writes the turns to the wheel counters, clears the pending keys and
 * closes the window. Spending a turn goes through SwitchWheelType, SetWheelType to draw a slot,
 * WithDrawTurnsOrCandy to pay for it, then FinalTakeItem and Collect.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scipts.SelriRex.UI
{
    public class UIWindowOfflineReward : SimpleWindow
    {
        public static UIWindowOfflineReward Instance;

        /// <summary>
        /// Default for the stored timestamp reads. Getting it back means the key was never written,
        /// which GetOffLineRewards and OnGetTimeFromServer treat as a first launch.
        /// </summary>
        const int BaseTime = 9999999;

        public UILabel CountReward;
        public UILabel NameMainReward;
        public UISprite MainIcon;
        public UISprite SecondIcon;
        public UILabel DaysToCoolReward;

        /// <summary>
        /// Length of the day chain in days. Once CountDaysToBigBonus * DayLengthInDebug seconds
        /// have passed since DaysInRowStartTime, one chain turn becomes pending.
        /// </summary>
        public int CountDaysToBigBonus;
        /// <summary>
        /// Seconds per day for all chain checks. Init overwrites it with 86400 unless Adminka is
        /// set, so the inspector value only counts in that mode.
        /// </summary>
        public int DayLengthInDebug = 300;

        public static bool DailyEnterShow;
        bool _shareState;

        /// <summary>
        /// CutsomActivate closes the window when this is false. OnGetTimeFromServer sets it just
        /// before ActivateThis and CheckAvailableTurns clears it right after, so a later activation
        /// with nothing new closes again.
        /// </summary>
        public bool shouldBeShowed;
        public UILabel AvailableTurnsLabel;

        /// <summary>
        /// Wood and stone counts last handed to CheckAvailableTurns for the popup.
        /// CheckAvailableTurns resets them to 0 at the start of each call.
        /// </summary>
        public ObscuredInt tmpWoodWheelAwardTurns = 0;
        public ObscuredInt tmpStoneWheelAwardTurns = 0;
        public ObscuredInt tmpGoldWheelAwardTurns = 0;

        public UILabel WoodOnly_lbl;
        public UILabel StoneOnly_lbl;

        public UILabel WoodOnly_lbl_2;
        public UILabel StoneOnly_lbl_2;

        public GameObject WoodOnly_obj;
        public GameObject StoneOnly_obj;
        public GameObject WoodAndStone_obj;

        /// <summary>
        /// Handle to the OfflineTimer coroutine started in Init.
        /// </summary>
        IEnumerator CurrentOfflineTimer;

        public WheelType SelectedWheelType = WheelType.Wood;

        public WheelLoader WheelL;

        /// <summary>
        /// Wheel table read by the draw and by FinalTakeItem. WheelData only replaces it with
        /// non-null downloads, so it must already be assigned when SetWheelType runs.
        /// </summary>
        public WheelTable TestDaTable;

        /// <summary>
        /// Wood turn interval in seconds, used in place of 28800 when Adminka is set.
        /// </summary>
        public int OfflineInDebug = 90;
        /// <summary>
        /// Seconds between wood turns, set in Init. It is also the divisor for how many turns have
        /// built up, so it must not be 0.
        /// </summary>
        private int _woodTimeOut = 0;

        /// <summary>
        /// Last server time received. GetOffLineRewards treats it as now, so OnGetTimeFromServer
        /// must run first or now is taken as 0.
        /// </summary>
        public ObscuredInt checkServTime = 0;

        /// <summary>
        /// Slot index chosen by the last draw in SetWheelType. FinalTakeItem reads it to pick the
        /// reward.
        /// </summary>
        int _targetItem;

        /// <summary>
        /// Maps a button GameObject's name to its wheel. SwitchWheelType throws
        /// KeyNotFoundException for any other name.
        /// </summary>
        Dictionary<string, WheelType> _strToType = new Dictionary<string, WheelType>
        {
            {"Wood",  WheelType.Wood},
            {"Stone",  WheelType.Stone},
            {"Gold",  WheelType.Gold}
        };

        public UIWindowOfflineReward()
        {
           
        }

        public void ChangeShare()
        {
            _shareState = !_shareState;
        }

        public void CloseAllWheelWindows()
        {
            CloseWheels();
        }

        /// <summary>
        /// Sets the static Instance and runs Init here, so the listeners and the timer exist from
        /// Awake on.
        /// </summary>
        void Awake()
        {
            Instance = this;
            Init();
        }

        void UpdateLanguage()
        {
            RefreshTurnsCount();
        }

        protected override void Init()
        {
            base.Init();
            // With Adminka the short inspector values apply. Otherwise a wood turn builds up every
            // 28800 s (8 h) and a chain day is 86400 s.
            _woodTimeOut = ConfigManager.GetConfig().Adminka ? OfflineInDebug : 28800;
            DayLengthInDebug = ConfigManager.GetConfig().Adminka ? DayLengthInDebug : 86400;
            WheelL.OnDataDownloaded += WheelData;
            // Server time answers drive the reward check in OnGetTimeFromServer.
            Messenger.AddListener<int>(TormenexEvents.AnswerFromTimeServer.ToString(), OnGetTimeFromServer);
            RefreshTurnsCount();

            CurrentOfflineTimer = OfflineTimer();
            StartCoroutine(CurrentOfflineTimer);
            UpdateLanguage();
            Messenger.AddListener(TormenexEvents.UpdateLanguage.ToString(), UpdateLanguage);
        }

        /// <summary>
        /// Undoes the time-server and download subscriptions made in Init.
        /// </summary>
        protected override void Destroyed()
        {
            base.Destroyed();
            Messenger.RemoveListener<int>(TormenexEvents.AnswerFromTimeServer.ToString(), OnGetTimeFromServer);
            WheelL.OnDataDownloaded -= WheelData;
        }

        void WheelData(WheelTable wt)
        {
            // A null download keeps the previous table.
            if(wt != null)
                TestDaTable = wt;
        }

        /// <summary>
        /// Refreshes once at start, then about once a second for as long as the coroutine runs.
        /// </summary>
        IEnumerator OfflineTimer()
        {
            RefreshServerOfflineLabels();
            while (true)
            {
                yield return StartCoroutine(WaitForSecond(1f));
                RefreshServerOfflineLabels();
            }
        }

        void RefreshServerOfflineLabels()
        {
            ObscuredInt lastWoodTime = Eprefs.GetInt("DailyBonusRewardTime", BaseTime);
            ObscuredInt lastRowTime   = Eprefs.GetInt("DaysInRowStartTime",   BaseTime);

            ObscuredInt woodTimeOut = _woodTimeOut;
            ObscuredInt ds = DayLengthInDebug * CountDaysToBigBonus;
        }


        /// <summary>
        /// Polls Time.time in 0.1 s steps, so the wait ends at the first check past the target,
        /// roughly 1.0 to 1.1 s for a 1 s request. Both clocks follow Time.timeScale, so at scale 0
        /// it never finishes.
        /// </summary>
        IEnumerator WaitForSecond(float value)
        {
            float needed = Time.time + value;
            while (Time.time <= needed)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        /// <summary>
        /// The button's name chooses the wheel. The slot is drawn in SetWheelType before any turn
        /// is paid for, and the reward is only collected if ActivateWheelAnimation can take a turn.
        /// </summary>
        public void SwitchWheelType(GameObject value)
        {
            SetWheelType(_strToType[value.name]);
            ActivateWheelAnimation();
        }

        public void SwitchWheelTypeShowWheel(GameObject value)
        {
           
            SwitchWheelType(value);
        }

        public void CloseWheels()
        {
            StopAllSounds();
            StopAllDeeds();
        }

        public void CloseAvailableTurns()
        {
        }

        /// <summary>
        /// Shows the sum of the three per-wheel turn counters on the chapter-select window's badge,
        /// so 1, 0 and 2 stored shows "3". When the sum is 0 or less the badge is hidden and the
        /// text emptied. Does nothing if that window is not found.
        /// </summary>
        public void RefreshTurnsCount()
        {
            MenuChapterLoader mcl = (WindowManager.instance.GetWindowByName(WindowNames.ChapterSelect) as MenuChapterLoader);
            if(mcl == null)
            {
                return;
            }

            mcl.WheelTurnsCount.text = string.Empty;

            ObscuredInt woodTurns = Eprefs.GetInt("WheelOfFortune_Turns_" + 1, 0);
            ObscuredInt stoneTurns = Eprefs.GetInt("WheelOfFortune_Turns_" + 2, 0);
            ObscuredInt goldTurns = Eprefs.GetInt("WheelOfFortune_Turns_" + 3, 0);

            int totalTurns = woodTurns + stoneTurns + goldTurns;

            mcl.WheelTurnsCount.text = totalTurns.ToString();

            mcl.AvailableTurnsBorder_Menu.SetActive(true);

            // Keeps copies of the wood and stone counts under separate keys.
            Eprefs.SetInt("WheelOfFortune_lastTurns_1", woodTurns);
            Eprefs.SetInt("WheelOfFortune_lastTurns_2", stoneTurns);

            if (totalTurns <= 0)
            {
                mcl.AvailableTurnsBorder_Menu.SetActive(false);
                mcl.WheelTurnsCount.text = string.Empty;
            }
        }

        /// <summary>
        /// Commits the pending turns with checkServTime as now. It recomputes them rather than
        /// reading what OnGetTimeFromServer found, then clears the pending keys and closes the
        /// window.
        /// </summary>
        public void GetOffLineRewards()
        {
            int curTime = (int)checkServTime;

            ObscuredInt exitTime   = Eprefs.GetInt("LastServTime", BaseTime);
            ObscuredInt lastWoodTime = Eprefs.GetInt("DailyBonusRewardTime", BaseTime);
            
            // Missing timestamps start at now, so the first reward interval counts from this call.
            if (lastWoodTime == BaseTime)
            {
                Eprefs.SetInt("DailyBonusRewardTime", curTime);
            }

            ObscuredInt lastRewardRow = Eprefs.GetInt("DaysInRowStartTime", BaseTime);
            if (lastRewardRow == BaseTime)
            {
                Eprefs.SetInt("DaysInRowStartTime", curTime);
            }

            // Stored before the first-launch return, so the next check has a baseline.
            Eprefs.SetInt("LastServTime", curTime);

            if (exitTime == BaseTime)
            {
                //FirstLaunch: No rewards if we have no way to check time
                Debug.Log("First Run");
                return;
            }

            int differance = (int)curTime - (int)exitTime;

            Debug.Log("in Offline " + differance + " servTime " + curTime + " exitT " + exitTime);


            // Example with a 28800 s interval: last wood time 1000 and now 100000 give 99000 /
            // 28800 = 3 by integer division, capped to 2. The stored time moves to now, so the
            // leftover 12600 s does not carry over.
            if ((int)lastWoodTime + _woodTimeOut < curTime)
            {
                Eprefs.SetInt("DailyBonusRewardTime", curTime);
                ObscuredInt wheels = (int)(curTime - (int)lastWoodTime) / _woodTimeOut;
                
                if(wheels > 2) 
                {
                    wheels = 2;
                }

                Debug.Log("All wood rewards: " + wheels);
               
                Eprefs.SetInt("DailyBonusToGrab", wheels);
            }

            // Here a gap over one day only logs; the chain restart happens in OnGetTimeFromServer.
            if (differance > DayLengthInDebug)
            {
                Debug.Log("Row Destroy");
            }
            
            // Re-reads the chain start, which may just have been set to now. With 3 days of 86400
            // s the threshold is 259200 s. Passing it makes one chain turn pending and restarts
            // the chain at now.
            if(curTime - (int)Eprefs.GetInt("DaysInRowStartTime", 0) > CountDaysToBigBonus * DayLengthInDebug)
            {
                Debug.Log("Big Daily Bonus");
                Eprefs.SetInt("RowDailyBonusToGrab", 1);
                Eprefs.SetInt("DaysInRowStartTime", curTime);
            }
            else
            {
                Debug.Log("NO Big Daily Bonus");
            }
            
            if ((int)Eprefs.GetInt("DailyBonusToGrab", 0) >= 1 || (int)Eprefs.GetInt("RowDailyBonusToGrab", 0) >= 1)
            {
                // Pending wood turns go to the wood wheel, the chain bonus to the stone wheel.
                Eprefs.UpdateInt(SK.WheelOfFortunePreix + (int)WheelType.Wood, Eprefs.GetInt("DailyBonusToGrab", 0));
                Eprefs.UpdateInt(SK.WheelOfFortunePreix + (int)WheelType.Stone, Eprefs.GetInt("RowDailyBonusToGrab", 0));
                RefreshTurnsCount();
            }

            // Pending counts are cleared once moved to the wheels.
            Eprefs.SetInt("DailyBonusToGrab", 0);
            Eprefs.SetInt("RowDailyBonusToGrab", 0);
            // The chain bonus is no longer pending, so OnGetTimeFromServer may restart the day
            // chain again.
            Eprefs.SetInt("tmpRowDailyBonusToGrab", 0);

            RefreshTurnsCount();
            Deactivate();
        }

        /// <summary>
        /// Shows the popup panel that matches which counts are positive: both, wood only or stone
        /// only. Counts of 0 or less are ignored, and if neither is positive all three panels stay
        /// hidden and the label keeps its old text.
        /// </summary>
        public void CheckAvailableTurns(int tmpDbg, int rdbg)
        {
            tmpWoodWheelAwardTurns = 0;
            tmpStoneWheelAwardTurns = 0;

            if (tmpDbg >= 1)
            {
                tmpWoodWheelAwardTurns = tmpDbg;
            }

            if (rdbg >= 1)
            {
                tmpStoneWheelAwardTurns = rdbg;
            }

           ObscuredInt wA = tmpWoodWheelAwardTurns;
           ObscuredInt sA = tmpStoneWheelAwardTurns;

            // All panels are hidden first, so only the chosen branch's panel ends up visible.
            WoodAndStone_obj.SetActive(false);

            WoodOnly_obj.SetActive(false);
            StoneOnly_obj.SetActive(false);


            if (wA > 0 && sA > 0)
            {
                WoodAndStone_obj.SetActive(true); //show two wheels icons
                WoodOnly_lbl_2.text = wA.ToString();
                StoneOnly_lbl_2.text = sA.ToString();
                ShowPopUpCurrentTurns();
                AvailableTurnsLabel.text = ScriptLocalization.Get(LK.YouGotTurns);

            }
            else if (wA > 0)
            {
                WoodOnly_obj.SetActive(true);
                WoodOnly_lbl.text = wA.ToString();
                ShowPopUpCurrentTurns();
                AvailableTurnsLabel.text = ScriptLocalization.Get(LK.YouGotTurns);

            }
            else if (sA > 0)
            {
                StoneOnly_obj.SetActive(true);
                StoneOnly_lbl.text = sA.ToString();
                ShowPopUpCurrentTurns();
                AvailableTurnsLabel.text = ScriptLocalization.Get(LK.YouGotTurns); 
            }
            
            RefreshTurnsCount();

            shouldBeShowed = false;
        }

        public void ShowPopUpCurrentTurns()
        {
        }

        /// <summary>
        /// Stores the slot index and runs the callback at once, so the callback must not be null.
        /// </summary>
        public void CalculateTargetItem(int item, Action callback)
        {
            _targetItem = item;
            callback();
        }

        public void SetSpecificSprite(int itemNumber, RewardItem specificName)
        {
        }

        /// <summary>
        /// Weighted draw. randomValue runs from 0 to 9999, and each slot's Chance adds to a running
        /// sum; the first slot whose sum exceeds the value wins. E.g. Chance 5000, 3000, 2000 with
        /// 6200 gives sums 5000 then 8000, so slot 1. If no sum exceeds the value, _targetItem
        /// keeps its old value. Each table entry of this type is drawn in turn, so the last match
        /// sets _targetItem, matching FindLast in FinalTakeItem.
        /// </summary>
        public void SetWheelType(WheelType wT)
        {
            SelectedWheelType = wT;

            string WOF_name = "WOF_Wheel_";
            string WOF_tracery = "WOF_Tracery_";

            int randomValue = (int)UnityEngine.Random.Range(0, 10000);

            WOF_name    += (int)wT;
            WOF_tracery += (int)wT;

            WheelTable tmpSearch = TestDaTable;

            foreach (WheelItem witem in tmpSearch.WheelItems)
            {
                if (wT != witem.Type)
                    continue;

                int summOfItems = 0;
                bool itemFinded = false;

                // Chance needs at least as many entries as Items.
                for (int i = 0; i < witem.Items.Length; i++)
                {
                    var curItem = witem.Items[i];
                    SetSpecificSprite(i, curItem);

                    summOfItems += witem.Chance[i];

                    // itemFinded keeps later slots from overriding the first hit, so the reward is
                    // logged once per matching entry.
                    if (!itemFinded && randomValue < summOfItems)
                    {
                        itemFinded = true;
                        CalculateTargetItem(i, () =>
                        {
                        });

                        AnalyticController.Instance.LogEvent(AnalyticEvents.WheelReward.ToString(),
                            new Dictionary<string, string> { { "lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString() },
                                { "money", CurrencyController.Instance.Money.ToString() },
                                { "life", CurrencyController.Instance.Hp.ToString() },
                                { "wheel", wT.ToString() },
                                { "slot", i.ToString() }
                            });
                    }
                }
            }

            RefreshServerOfflineLabels();

        }

        public void ActivateWheelAnimation()
        {
            // No wheel is drawn turning: a turn taken stops at once on the slot drawn.
            if (WithDrawTurnsOrCandy())
                FinalTakeItem();
        }

        /// <summary>
        /// A stored free turn for the selected wheel is used first, with UpdateInt called with -1
        /// on its counter. Otherwise CurrencyController decides whether a paid turn can be
        /// withdrawn. Returns whether a turn was taken; the badge refreshes either way.
        /// </summary>
        public bool WithDrawTurnsOrCandy()
        {
            bool takeTurn;

            if ((int)Eprefs.GetInt("WheelOfFortune_Turns_" + (int)SelectedWheelType, 0) >= 1)
            {
                AnalyticController.Instance.LogEvent(AnalyticEvents.WheelFreeRotate.ToString(),
                    new Dictionary<string, string> {
                        {"lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString()},
                        {"money", CurrencyController.Instance.Money.ToString()},
                        {"life", CurrencyController.Instance.Hp.ToString()},
                        { "wheel", SelectedWheelType.ToString()}
                    });
                Eprefs.UpdateInt("WheelOfFortune_Turns_" + (int)SelectedWheelType, -1);
                takeTurn = true;
            }
            else
            {
                takeTurn = CurrencyController.Instance.CanWithdrawWheelTurn_withdraw(SelectedWheelType);

                if (takeTurn)
                {
                    AnalyticController.Instance.LogEvent(AnalyticEvents.WheelPaidRotate.ToString(),
                        new Dictionary<string, string> {
                        {"lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString()},
                        {"money", CurrencyController.Instance.Money.ToString()},
                        {"life", CurrencyController.Instance.Hp.ToString()},
                            { "wheel", SelectedWheelType.ToString()}
                        });
                }
            }

            RefreshTurnsCount();

            return takeTurn;
        }

        public void StopAnimation()
        {
     
        }

        /// <summary>
        /// True when curPos is strictly within 5 of targetPos: 100 against 104.9 passes, against
        /// 105 fails.
        /// </summary>
        bool CheckAtCorrectPos(float curPos, float targetPos)
        {
            return curPos + 5f > targetPos && curPos - 5f < targetPos;
        }

        /// <summary>
        /// Stops every playing instance of the three wheel sounds.
        /// </summary>
        public void StopAllSounds()
        {
            MasterAudio.StopAllOfSound(SoundNames.PrizeWheel_loop.ToString());
            MasterAudio.StopAllOfSound(SoundNames.PrizeWheel_loop_start.ToString());
            MasterAudio.StopAllOfSound(SoundNames.PrizeWheel_stop_7sec.ToString());
        }

        public void StopAllDeeds()
        {
            
        }

        /// <summary>
        /// Array.FindLast picks the same entry that last set _targetItem in SetWheelType, so the
        /// index fits that entry's Items array.
        /// </summary>
        public void FinalTakeItem()
        {
            // The selected wheel's slot that the last draw stopped on.
            Collect(Array.FindLast(TestDaTable.WheelItems, w => w.Type == SelectedWheelType).Items[_targetItem]);
        }

        public void PlayAnimClick()
        {
           
        }

        public void GetSelectedItem()
        {
            
        }

        /// <summary>
        /// Each positive count is passed to its store: busters and skills go through
        /// Eprefs.UpdateInt on keys built from the item's fields, and health goes to Hp or Money by
        /// its Health kind. A count of 0 grants nothing.
        /// </summary>
        void Collect(RewardItem item)
        {
            if(item.CountBusters > 0)
            {
                Eprefs.UpdateInt("Buster_" + item.Buster, item.CountBusters);
            }

            if (item.CountSkills > 0)
            {
                Eprefs.UpdateInt("Skill_" + item.Skill, item.CountSkills);
            }

            if (item.CountHealth > 0)
            {
                if (item.Health == Healths.Life)
                {
                    CurrencyController.Instance.Hp += item.CountHealth;
                }
                if (item.Health == Healths.Money)
                {
                    CurrencyController.Instance.Money += item.CountHealth;
                }
            }
        }

        /// <summary>
        /// Works out pending rewards without committing them. Apart from first-launch setup it does
        /// not move LastServTime or DailyBonusRewardTime, so repeated answers find the same wood
        /// turns until GetOffLineRewards commits them.
        /// </summary>
        void OnGetTimeFromServer(int servTime)
        {
            checkServTime = servTime;

            int resultRow = 0;
            int resultWood = 0;

            ObscuredInt exitTime        = Eprefs.GetInt("LastServTime",            BaseTime);
            ObscuredInt lastWoodTime    = Eprefs.GetInt("DailyBonusRewardTime",    BaseTime);

            if (lastWoodTime == BaseTime)
            {
                Eprefs.SetInt("DailyBonusRewardTime", servTime);
            }

            ObscuredInt lastDayChainStart = Eprefs.GetInt("DaysInRowStartTime",    BaseTime);

            // First launch: records now as the baseline and grants nothing.
            if (exitTime == BaseTime)
            {
                Eprefs.SetInt("LastServTime", servTime);

                if (lastDayChainStart == BaseTime)
                {
                    Eprefs.SetInt("DaysInRowStartTime", servTime);
                }
                return;
            }

            int differance = servTime - (int)exitTime;

            if ((int)lastWoodTime + _woodTimeOut < servTime)
            {
                ObscuredInt wheels = (int)(servTime - (int)lastWoodTime) / _woodTimeOut;

                if (wheels > 2)
                {
                    wheels = 2;
                }
                resultWood = wheels;
            }

            // A gap over one day breaks the chain by restarting it at now, unless a chain turn is
            // already pending. E.g. a 90000 s gap with an 86400 s day and no pending flag moves
            // the start to now, so the check below finds 0 elapsed and grants nothing.
            if (differance > DayLengthInDebug && (int)Eprefs.GetInt("tmpRowDailyBonusToGrab", 0) < 1)
            {
                Eprefs.SetInt("DaysInRowStartTime", servTime);
            }

            if (servTime - (int)Eprefs.GetInt("DaysInRowStartTime", 0) > CountDaysToBigBonus * DayLengthInDebug)
            {
                resultRow = 1;
                // This pending flag blocks the chain reset above until GetOffLineRewards clears
                // it.
                Eprefs.SetInt("tmpRowDailyBonusToGrab", 1);
            }

            // Opens the window only when something is pending, and shouldBeShowed must be true
            // before ActivateThis runs.
            if (resultWood >= 1 || resultRow >= 1)
            {
                shouldBeShowed = true;
                ActivateThis(true);
                RefreshTurnsCount();
                CheckAvailableTurns(resultWood, resultRow);
            }
        }

        protected override void CutsomActivate()
        {
            // Closes right away unless shouldBeShowed is set.
            if (!shouldBeShowed)
            {
                Deactivate();
            }
        }
    }
}
