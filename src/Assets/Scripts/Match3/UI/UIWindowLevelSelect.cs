/*
 * Runs the pre-level window: level number, task list, buster slots, and an ad-funded buster gated
 * by A/B-test groups 13 and 14. Init subscribes to buster-count changes (removed in Destroyed) and
 * prepares the stored level. Each activation reloads level settings only when the level has
 * changed, then redraws labels and slots. SelectBuster toggles slots that have stock, and Play
 * writes each slot's choice to the BusterSlot_ prefs before loading the game scene. For group 14
 * values 3 and 4, the ad buster waits out a cooldown that grows with recorded defeats;
 * CheckAbTest14 takes a snapshot of it and Update counts it down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Match3.UI
{
    public class UIWindowLevelSelect : SimpleWindow
    {
        public List<UISprite> StarsSpriteOn;
        public List<UISprite> StarsSpriteOff;
        public int MaxTimer = 600;
        public List<BusterIcon> BustersIcons;
        public UILabel LevelNumberLabel;
        public UILabel DescriptionLabel;
        private int _curLevel;

        public UILevelSocLadder Ladder;

        public BusterIcon AdsBuster;
        public GameObject SocialPart;
        public GameObject AdsTimer;
        public UILabel TimerForAds;

        public GameObject SimpleWindow;
        public GameObject HardWindow;

        private ConfigGame _currentConfig;
        private LevelSettingLight _ls;
        public GameObject NoAdsBusterView;
        private bool _countdownTimer;
        private float _updateTimer;
        private int _timeToAds;
        private bool _callbackRecive;
        private float _lastmusicvol;
        private float _lastplaylvol;

        protected override void Init()
        {
            base.Init();
            _currentConfig = ConfigManager.GetConfig();
            Messenger.AddListener<Busters>(GameEvents.ChangeBusterCount.ToString(),UpdateBusterCount);
            var lvl = Eprefs.GetInt("LevelSelectToLoad", (ObscuredInt)1);
            // A stored 0 is treated as level 1 and written back, so later reads of
            // LevelSelectToLoad also see 1.
            if ((int)lvl == 0)
            {
                Eprefs.SetInt("LevelSelectToLoad", 1);
                lvl = 1;
            }
            // Only main-story levels, up to LevelsMainStoryCount, trigger a chapter config load.
            if ((int) lvl <= ConfigManager.GetConfig().LevelsMainStoryCount)
                LoadServerLevels.Instance.LoadChapConfByLevelId(lvl);
        }

        protected override void CutsomActivate()
        {
            base.CutsomActivate();

            var lvl = Eprefs.GetInt("LevelSelectToLoad", (ObscuredInt)1);
            
            Debug.Log(lvl);
            var hard = _currentConfig.LevelIsHard(lvl);
            NGUITools.SetActive(HardWindow,hard);
            NGUITools.SetActive(SimpleWindow, !hard);
            // _curLevel starts at 0, so the first activation always loads settings. Reopening the
            // same level keeps the current buster selection, because DeSelectBusters runs only on
            // a level change.
            if (_curLevel != lvl)
            {
                _curLevel = lvl;
                if (TutorLoaderMenu.Instance != null)
                {
                    TutorLoaderMenu.Instance.CheckTutorial(_curLevel);
                }
                // Uses the first selection's level set. An empty buster list is replaced by
                // GemVisualConfig.DefaultBusters, because UpdateViewBuster indexes that list by
                // slot Id.
                _ls = LoadServerLevels.Instance.LoadMenuLevel(_curLevel).Selection[0].Levelset;
                if (_ls.BustersOnLevel.Count == 0)
                {
                    _ls.BustersOnLevel = GemVisualConfig.DefaultBusters;
                }
                DeSelectBusters();
            }
            if ((int)lvl >= ConfigGame.GameOffset)
            {
                // Treasure levels have GameOffset taken off and are then wrapped by chapter size.
                // For example, with 20 levels per chapter, offset +25 shows as 5 and +20 as 20.
                LevelNumberLabel.text = String.Format(I2.Loc.ScriptLocalization.Get(LK.LevelSelectTreasure), (_curLevel % ConfigGame.GameOffset - 1) % _currentConfig.LevelsInChapTreasure + 1);
            }
            else
            {
                LevelNumberLabel.text = String.Format(I2.Loc.ScriptLocalization.Get(LK.LevelNumberInPopUp), _curLevel);
            }
            foreach (var b in BustersIcons)
            {
                UpdateViewBuster(b);
            }
            DescriptionLabel.text = GenerateTaskText(_ls.TaskIds);
            // Levels at or above either offset hide the social part and return early; other levels
            // show it.
            if ((int)lvl >= ConfigGame.GameOffset || (int)lvl >= ConfigGame.GameCloudOffset)
            {
                NGUITools.SetActive(SocialPart,false);
                return;
            }
            NGUITools.SetActive(SocialPart,true);
        }

        public void Close()
        {
            DeactivateThis();
        }
        private string GenerateTaskText(int[] tasks)
        {
            var result = string.Empty;
            foreach (var t in tasks)
            {
                // Produces one localized line per task id, each ending in a newline. An empty task
                // array gives an empty string.
                result +=I2.Loc.ScriptLocalization.Get(LK.LevelSelectTaskPrefix + t) + "\n";
            }
            return result;
        }

        protected override void Destroyed()
        {
            base.Destroyed();
            Messenger.RemoveListener<Busters>(GameEvents.ChangeBusterCount.ToString(), UpdateBusterCount);
        }

        /// <summary>
        /// Redraws only the slots currently holding the buster whose count changed.
        /// </summary>
        private void UpdateBusterCount(Busters buster)
        {
            foreach (var b in BustersIcons)
            {
                if(b.BusterName == buster)
                    UpdateViewBuster(b);
            }
        }

        private void UpdateViewBuster(BusterIcon bi)
        {
            // The slot Id indexes the level's buster list and must be in range. Lock shows the
            // locked background instead of the unlocked one.
            bi.BusterName = _ls.BustersOnLevel[bi.Id];
            NGUITools.SetActive(bi.BonusBgLock, bi.BusterName == Busters.Lock);
            NGUITools.SetActive(bi.BonusBgUnLock, bi.BusterName != Busters.Lock);
            bi.BonusIcon.spriteName = bi.BusterName.ToString();
            var count = Eprefs.GetInt("Buster_" + bi.BusterName, 0);
            bi.CountBusters.text = count.ToString();
            // The add mark shows when no stock is stored. An active slot shows its activate mark
            // in place of the count.
            NGUITools.SetActive(bi.AddMark, count == 0);
            NGUITools.SetActive(bi.ActivateMark, bi.IsActivate);
            NGUITools.SetActive(bi.CountBusters.gameObject,!bi.IsActivate);
        }
        private void DeSelectBusters()
        {
            foreach (var b in BustersIcons)
            {
                b.IsActivate = false;
                // Clears each slot's stored choice, so Play starts from empty slots.
                Eprefs.SetInt("BusterSlot_" + b.Id,0);
                UpdateViewBuster(b);
            }
        }
        public void SelectBuster(GameObject obj)
        {
            // The event is broadcast before the stock check, so it fires even when the booster
            // pop-up opens instead.
            Messenger.Broadcast(GameEvents.SelectBuster.ToString(),obj.GetComponentInParent<BusterIcon>().BusterName);
            foreach (var b in BustersIcons)
            {
                // The clicked object must be a slot's unlocked background; other objects match no
                // slot and change nothing.
                if (b.BonusBgUnLock != obj) continue;
                var count = Eprefs.GetInt("Buster_" + _ls.BustersOnLevel[b.Id], 0);
                if (count <= 0)
                {
                    WindowManager.instance.OpenWindow(WindowNames.BoosterPopUp);
                    break;
                }
                b.IsActivate = !b.IsActivate;
                UpdateViewBuster(b);
                break;
            }
        }
        public void Play()
        {
            Messenger.Broadcast(GameEvents.PlayButtonClick.ToString());
            // Each slot writes a value: the buster's enum number when it is active and has stock,
            // and 0 otherwise. This overwrites any choice left from an earlier level.
            foreach (var b in BustersIcons)
            {
                if (!b.IsActivate)
                {
                    Eprefs.SetInt("BusterSlot_" + b.Id, 0);
                    continue;
                }
                var count = Eprefs.GetInt("Buster_" + _ls.BustersOnLevel[b.Id], 0);
                if (count <= 0)
                {
                    Eprefs.SetInt("BusterSlot_" + b.Id, 0);
                    continue;
                }
                Eprefs.SetInt("BusterSlot_" + b.Id, (int)b.BusterName);
            }
            WindowManager.instance.LoadSceneAsync(SceneNames.Game);
            DeactivateThis();
        }

        private bool TryBusterForAds()
        {
            // Returns false when the ad buster is switched off. For group 14 values 3 and 4 it
            // also returns false while the cooldown is still positive. Otherwise it calls ShowAds
            // and returns true.
            if (!Eprefs.GetBool("AdsBusterState"))
            {
                return false;
            }
            var t = Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, 0);
            if ((int) t == 3 || (int) t == 4)
            {
                if (CurTimeToAds((int) t) > 0)
                {
                    return false;
                }
            }
            ShowAds();
            return true;            
        }
        private string GetZoneId()
        {
            return "jDMovesSkip";
        }
        public void SelectAdsBuster()
        {
            // Flips the stored state, logs it along with max level, money and lives, and redraws
            // the ad slot.
            Eprefs.SetBool("AdsBusterState",!Eprefs.GetBool("AdsBusterState") );
            AnalyticController.Instance.LogEvent(AnalyticEvents.PreLevelAdsChangeState.ToString(), new Dictionary<string, string>()
            {
                 {"lvlmax",Eprefs.GetInt("LevelMaxReached",0).ToString()},
                 {"money",CurrencyController.Instance.Money.ToString()},
                 {"life",CurrencyController.Instance.Hp.ToString()},
                 {"state",Eprefs.GetBool("AdsBusterState",false).ToString()}
            });
            UpdateViewAdsBuster();
        }

        private bool AdsIsReady()
        {
            return false;
        }

        /// <summary>
        /// Shows the ad slot as locked and clears its marks.
        /// </summary>
        private void SetBlockToAds()
        {
            NGUITools.SetActive(NoAdsBusterView, false);
            NGUITools.SetActive(AdsBuster.BonusBgLock, true);
            NGUITools.SetActive(AdsBuster.BonusBgUnLock, false);
            SetAdsMark(false);
        }
        
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "JoinDeclarationAndInitializer")]
        private void UpdateViewAdsBuster()
        {
            // Group 13 is checked first and then group 14. Either check returning true has already
            // drawn the slot, so nothing more is done.
            if (CheckAbTest13()) return;
            if (CheckAbTest14()) return;
            if (AdsIsReady())
            {
                NGUITools.SetActive(NoAdsBusterView, false);
                NGUITools.SetActive(AdsBuster.BonusBgUnLock, true);
                NGUITools.SetActive(AdsBuster.BonusBgLock, false);
                SetAdsMark(Eprefs.GetBool("AdsBusterState", false));
            }
            else
            {
                NGUITools.SetActive(NoAdsBusterView, true);
                NGUITools.SetActive(AdsBuster.BonusBgLock, false);
                NGUITools.SetActive(AdsBuster.BonusBgUnLock, false);
            }
        }

        private bool CheckAbTest13()
        {
            // Values of 0 or below mean the player is not in this group.
            var t = Eprefs.GetInt(SK.InAbTestGroupPrefix + 13, 0);
            if (t <= 0) return false;
            // A purchase blocks the ad buster only until the Ab13Wall flag is set. Once the max
            // level check below passes, later purchases no longer block it.
            if (Eprefs.GetBool(SK.IsSomthingBuy) && !Eprefs.GetBool(SK.Ab13Wall))
            {
                SetBlockToAds();
                return true;
            }
            // Group value 1 unlocks at max level 16 and any other value at 22. For example, value
            // 2 with max level 20 stays blocked.
            var endLevel = t == 1 ? 16 : 22;
            if (Eprefs.GetInt("LevelMaxReached", 0) < endLevel)
            {
                SetBlockToAds();
                return true;
            }
            Eprefs.SetBool(SK.Ab13Wall, true);
            return false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "JoinDeclarationAndInitializer")]
        private bool CheckAbTest14()
        {
            // The timer is hidden first, so any path that returns early leaves it off.
            NGUITools.SetActive(AdsTimer,false);
            var t = Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, 0);
            if (t <= 0) 
                return false;
            if ((int) t == 1 || (int) t == 2)
            {
                if (Eprefs.GetBool(SK.IsSomthingBuy) && !Eprefs.GetBool(SK.Ab14Wall))
                {
                    SetBlockToAds();
                    return true;
                }
                // Values 1 and 2 use the same purchase and level-16 rule as group 13. After
                // passing, all three ad views are hidden.
                var endLevel = 16; 
                if (Eprefs.GetInt("LevelMaxReached", 0) < endLevel)
                {
                    SetBlockToAds();
                    return true;
                }
                Eprefs.SetBool(SK.Ab14Wall, true);
                NGUITools.SetActive(NoAdsBusterView, false);
                NGUITools.SetActive(AdsBuster.BonusBgLock, false);
                NGUITools.SetActive(AdsBuster.BonusBgUnLock, false);
                return false;
            }
            // At 1 or below no whole second is left and the cooldown is over. From 2 on the timer is
            // shown, and UpdateTimer counts down from this snapshot.
            _timeToAds = CurTimeToAds((int)t);
            if (_timeToAds <= 1)
            {
                _countdownTimer = false;
                return false;
            }

            // Shows only the timer, restarts the elapsed time and draws the first value right
            // away.
            NGUITools.SetActive(AdsTimer, true);
            NGUITools.SetActive(NoAdsBusterView, false);
            NGUITools.SetActive(AdsBuster.BonusBgLock, false);
            NGUITools.SetActive(AdsBuster.BonusBgUnLock, false);
            _countdownTimer = true;
            _updateTimer = 0;
            UpdateTimer();
            return true;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "JoinDeclarationAndInitializer")]
        private int CurTimeToAds(int abGroup)
        {
            // Each recorded defeat adds 60 for group 3 and 120 otherwise, capped at MaxTimer. For
            // example, with group 4 and 3 defeats the wait is 360. If it was last seen at 1000 and
            // the time is now 1200, 160 remains. Six defeats would give 720, capped to 600.
            var someDefaultValue = abGroup == 3 ? 60 : 120;
            var timeLastSeenAds = Eprefs.GetInt(SK.Ab14LastSeeAds, 0);
            var lastLvlDefeats = Eprefs.GetInt(SK.Ab14LastDefeats, 0);
            var timeForNextLvl = lastLvlDefeats * someDefaultValue;
            if (timeForNextLvl > MaxTimer)
            {
                timeForNextLvl = MaxTimer;
            }
            return timeLastSeenAds + timeForNextLvl - (int) TormenexStatic.GetCurTime();
        }
        private void Update()
        {
            UpdateTimer();
        }

        /// <summary>
        /// Runs every frame, but only while a countdown is active.
        /// </summary>
        private void UpdateTimer()
        {
            if (!_countdownTimer) { return; }
            _updateTimer += Time.deltaTime;
            // Elapsed frame time is subtracted from the snapshot and truncated to whole seconds.
            var localTime = (int)(_timeToAds - _updateTimer);
            if (localTime <= 0)
            {
                // At zero the checks run again, and CheckAbTest14 stops the countdown once the
                // fresh remaining time is 1 or less.
                UpdateViewAdsBuster();
            }
            else
            {
                // Formats as minutes and seconds, so 125 shows as 02:05.
                TimerForAds.text = string.Format("{0:00}:{1:00}", (localTime/60), (localTime%60));
            }
        } 

        private void SetAdsMark(bool b)
        {
            NGUITools.SetActive(AdsBuster.AddMark, !b);
            NGUITools.SetActive(AdsBuster.ActivateMark, b);
        }

        private void RewardAdsResult()
        {
            StartCoroutine(WaitForNext());
        }

        private IEnumerator WaitForNext()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            // For group 14 values 3 and 4, the current loss streak and time are stored. These
            // start the next cooldown that CurTimeToAds computes.
            var abGroup = Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, 0);
            if ((int) abGroup == 3 || (int) abGroup == 4)
            {
                Eprefs.SetInt(SK.Ab14LastDefeats, Eprefs.GetInt("LoseInRow", 0));
                Eprefs.SetInt(SK.Ab14LastSeeAds,(int) TormenexStatic.GetCurTime());
            }
            // Turns the ad buster on and sets the reward flag for whatever reads it next.
            Eprefs.SetBool("AdsBusterState",true);
            MasterAudio.MasterVolumeLevel = _lastmusicvol;
            MasterAudio.PlaylistMasterVolume = _lastplaylvol;
            AnalyticController.Instance.LogEvent(AnalyticEvents.PreLevelAdsReward.ToString(), new Dictionary<string, string>()
            {
                 {"lvlmax",Eprefs.GetInt("LevelMaxReached",0).ToString()},
                 {"money",CurrencyController.Instance.Money.ToString()},
                 {"life",CurrencyController.Instance.Hp.ToString()},
            });
            Eprefs.SetBool("AdsBusterReward",true);
            // With AdsBusDontShow set, the game scene loads directly; otherwise the reward window
            // opens.
            if(Eprefs.GetBool("AdsBusDontShow",false))
            {
                WindowManager.instance.LoadSceneAsync(SceneNames.Game, 0.1f);                                
            }
            else
            {
                WindowManager.instance.OpenWindow(WindowNames.PreLevelAdsReward);                
            }
        }
        public void ShowAds()
        {
            // Turns the stored ad-buster state off and clears its mark.
            Eprefs.SetBool("AdsBusterState",false);
            SetAdsMark(false);
        }

        private void ChechAutoAdsBusterMarkMark()
        {
            // Turns the ad buster on by default at level 8, or at 16 for group 14 value 2 without
            // a purchase. It is skipped entirely for group 13 and for group 14 value 1. The
            // AdsBusAOn flag makes this happen at most once.
            var curLvl = 8;
            if (Eprefs.GetInt(SK.InAbTestGroupPrefix + 13, 0) > 0)
            {
                return;
            }
            if (Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, 0) == 1)
            {
                return;
            }
            if (Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, 0) == 2)
            {
                if (Eprefs.GetBool(SK.IsSomthingBuy))
                {
                    return;
                }
                curLvl = 16;
            }
            if (_curLevel == curLvl && !Eprefs.GetBool("AdsBusAOn", false))
            {
                Eprefs.SetBool("AdsBusAOn", true);
                Eprefs.SetBool("AdsBusterState",true);
            }
            // Below the threshold level, it turns on only when a game controller exists and its
            // Ltype is not LoosesTypes.None.
            if (_curLevel < curLvl && !Eprefs.GetBool("AdsBusAOn", false) && GameLoader.Instance != null && GameLoader.Instance.CurGC.Ltype != LoosesTypes.None)
            {
                Eprefs.SetBool("AdsBusAOn", true);
                Eprefs.SetBool("AdsBusterState",true);
            }

        }
        
    }
}
