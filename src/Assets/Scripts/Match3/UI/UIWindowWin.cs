/*
 * Runs the level-win popup. On activation it shows the score, picks the hard or simple layout,
 * and, depending on the level range, fills either the regular result view or the treasure view.
 * The regular view stores progress, money, the per-level high score and stars in Eprefs and logs
 * analytics. A new high score can start a server round trip (SendLevelHighScore, CompleteSave,
 * GetLevelTop, CompleteGetTop) that fills the leaderboard rows. ButtonNext stores the next level
 * to load, then either opens the rate-app prompt, based on run counts and elapsed time, or returns
 * to the main menu.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using SelriRex;
using SelriRex.Analitics;
using I2.Loc;
using PathologicalGames;
using UnityEngine;

namespace Assets.Scripts.Match3.UI
{
    public class UIWindowWin : SimpleWindow
    {
        #region Public fields

        public UILabel CurScore;

        public UILabel HighScore;

        public List<GameObject> StarsSprite;

        public Transform StarsEffect;

        public UILabel TitleWin;

        public UILevelSocLadder SocLadder;

        public GameObject DefaultView;

        public GameObject TreasureFindView;

        public GameObject CloudAdventuresView;

        public UIGrid RewardAreaGridBig;

        /// <summary>
        /// Leaderboard rows; CompleteGetTop fills at most this many, in server order.
        /// </summary>
        public UserTopController[] TopUsers;

        /// <summary>
        /// Server leaderboard for the current level, set by CompleteGetTop.
        /// </summary>
        public UserForTop[] Users;

        public GameObject TopBlock;

        /// <summary>
        /// Rate prompt thresholds: the first prompt needs both this run count and whole hours since
        /// the first recorded run; repeat prompts count both from the last prompt.
        /// </summary>
        public int CountRunGameToFirstPopUp = 5;

        public int CountRunGameToRepeatPopUp = 3;

        public int CountHoursPlayToFirstPopUp = 72;

        public int CountHoursPlayToRepeatPopUp = 48;

        /// <summary>
        /// Length of one hour in debug builds: with 60, the 72-hour threshold is met after 4320
        /// units of TormenexStatic.GetCurTime instead of 259200.
        /// </summary>
        public int DebugHourInSec = 60;

        public InviteRewards FirstReward;

        public InviteRewards SecondReward;

        public GameObject WinChestWindow;

        public GameObject ContinueCloudWindow;

        public GameObject SimpleWindow;

        public GameObject HardWindow;

        public GameObject SimpleTop;

        public GameObject HardTop;

        /// <summary>
        /// Player's zero-based place returned by the server; CompleteGetTop compares it with the
        /// row index.
        /// </summary>
        public int CurrentUserPosition;
        #endregion

        #region Privat fields

        private Coroutine _c;

        /// <summary>
        /// Current level
        /// </summary>
        private int _curLevel = 1;

        /// <summary>
        /// Divisor that turns GetCurTime differences into hours in CheckNeedRate; set once in Init.
        /// </summary>
        private int _hour;
        #endregion



        #region Unity methods

        protected override void Init()
        {
            base.Init();
            _hour = Debug.isDebugBuild ? DebugHourInSec: 3600;
        }

        protected override void CutsomActivate()
        {
            base.CutsomActivate();
            Messenger.Broadcast(GameEvents.WinWindowShow.ToString());
            CurScore.text = BoardVisualController.Instance.CurrentScore.ToString();
            MasterAudio.PlaySound(SoundNames.WinWindow.ToString());
            MasterAudio.PlaySound(SoundNames.FinishWin.ToString());
            _curLevel = (int)GameLoader.Instance.Level;
            var hard = ConfigManager.GetConfig().LevelIsHard(GameLoader.Instance.CurGC.CurLevelSettings.LevelNumber);
            NGUITools.SetActive(HardWindow, hard);
            NGUITools.SetActive(SimpleWindow, !hard);
            NGUITools.SetActive(HardTop, hard);
            NGUITools.SetActive(SimpleTop, !hard);
            // Levels below GameOffset are regular levels and the next GameOffset levels use the
            // treasure view; higher levels change neither view here.
            if (_curLevel < ConfigGame.GameOffset)
            {
               SetDefaultView();
            }
            else if (_curLevel >= ConfigGame.GameOffset && _curLevel < ConfigGame.GameOffset*2)
            {
               SetTreasureView();
            }
        }

        private void SetTreasureView()
        {
            NGUITools.SetActive(DefaultView, false);
            NGUITools.SetActive(TreasureFindView, true);
            NGUITools.SetActive(CloudAdventuresView, false);
            AnalyticController.Instance.LogEvent(AnalyticEvents.UnlockLvlNew.ToString(),
               new Dictionary<string, string>
                {
                    { "lvl", (_curLevel + 1).ToString() },
                    { "money", CurrencyController.Instance.Money.ToString() }
                }
           );
            TitleWin.text = ScriptLocalization.Get(LK.LevelTreasureWin);
            Eprefs.UpdateInt("Tkeys", 1);
        }

        /// <summary>
        /// Returns 4 until the first cloud chest is marked complete, and 9 afterwards.
        /// </summary>
        private int CalculateLevel()
        {
            if (!Eprefs.GetBool(SK.CloudFirstChestComplete, false))
            {
                return 4;
            }
            return 9;
        }

        /// <summary>
        /// The second reward set needs both cloud progress of at least level 4 and the first cloud
        /// chest complete; otherwise the first set is returned.
        /// </summary>
        private List<RewardItem> ConfigurateChest()
        {
            if (Eprefs.GetInt("LevelMaxReachedInClouds", 1) >= 4 && Eprefs.GetBool(SK.CloudFirstChestComplete, false))
            {
                return SecondReward.Rewards;
            }
            return FirstReward.Rewards;
        }

        private void SetDefaultView()
        {
            NGUITools.SetActive(DefaultView, true);
            NGUITools.SetActive(TreasureFindView, false);
            NGUITools.SetActive(CloudAdventuresView, false);
            // Stays hidden until CompleteGetTop has leaderboard data to show.
            NGUITools.SetActive(TopBlock, false);
            var score = BoardVisualController.Instance.CurrentScore;

            AchievementController.Instance.CheckOnWins(_curLevel);
            // Only a first win is rewarded: with LevelMaxReached at 5, winning level 5 raises it
            // to 6 and adds 1 money, while replaying level 3 gives nothing.
            if (Eprefs.GetInt("LevelMaxReached", 0) < _curLevel + 1)
            {
                Eprefs.SetInt("LevelMaxReached", _curLevel + 1);
                CurrencyController.Instance.Money += 1;

                AnalyticController.Instance.LogEvent(AnalyticEvents.UnlockLvlNew.ToString(),
                    new Dictionary<string, string>
                    {
                        {"lvl", (_curLevel + 1).ToString()},
                        {"money", CurrencyController.Instance.Money.ToString()}
                    }
                );
                AnalyticController.Instance.LogEvent(AnalyticEvents.BusterCount.ToString(), new Dictionary<string, string>
                { 
                    { "lvl", (_curLevel + 1).ToString() },
                    { Busters.BBlini.ToString(), Eprefs.GetInt("Buster_" + Busters.BBlini, 0).ToString() },
                    { Busters.BBum.ToString(), Eprefs.GetInt("Buster_" + Busters.BBum, 0).ToString() },
                    { Busters.BMulticolor.ToString(), Eprefs.GetInt("Buster_" + Busters.BMulticolor, 0).ToString() } 
                });
                AnalyticController.Instance.LogEvent(AnalyticEvents.SkillsCount.ToString(), new Dictionary<string, string>
                { 
                    { "lvl", (_curLevel + 1).ToString() },
                    { Skills.SLopata.ToString(), Eprefs.GetInt("Skill_" + Skills.SLopata, 0).ToString() },
                    { Skills.SSvin.ToString(), Eprefs.GetInt("Skill_" + Skills.SSvin, 0).ToString() },
                    { Skills.SKozel.ToString(), Eprefs.GetInt("Skill_" + Skills.SKozel, 0).ToString() },
                    { Skills.SKistochka.ToString(), Eprefs.GetInt("Skill_" + Skills.SKistochka, 0).ToString() },
                    { Skills.SMagicWand.ToString(), Eprefs.GetInt("Skill_" + Skills.SMagicWand, 0).ToString() }
                });
            }
            TitleWin.text = string.Format(ScriptLocalization.Get(LK.LevelNumberInPopUp), _curLevel);
            var name = "LevelHightScore_" + _curLevel;
            var hight = Eprefs.GetInt(name, 0);
            // Only a new per-level record is saved and, when the users top is active, sent to the
            // server, which starts the leaderboard callbacks.
            if (hight < score)
            {
                hight = score;
                Eprefs.SetInt(name, hight);
                if (Eprefs.GetBool(SK.UsersTopActive, false))
                {
                    SocialServer.Instance.SendLevelHighScore(CompleteSave, Error, _curLevel, (int)hight,
                        string.Empty);
                }
            }
            HighScore.text = hight.ToString();
            var s = GameLoader.Instance.CurGC.CurLevelSettings;
            var stars = 0;
            // Stars equal the number of thresholds the score reaches; with thresholds 1000, 2500
            // and 4000 and a score of 3000, this gives 2.
            for (int i = 0; i < s.ScoreCountToStars.Length; i++)
            {
                var ssc = s.ScoreCountToStars[i];
                if (ssc <= score)
                {
                    stars++;
                }
            }
            AnalyticController.Instance.LogEvent(AnalyticEvents.WinStars.ToString(), new Dictionary<string, string>
            {
                { "lvl", _curLevel.ToString() },
                { "stars", stars.ToString() },
            });
            // Stored stars only ever increase, so a weaker replay keeps the best count.
            if (Eprefs.GetInt("LevelStars_" + _curLevel, 0) < stars)
            {
                Eprefs.SetInt("LevelStars_" + _curLevel, stars);
            }

            CurrencyController.Instance.CheckStarFix();
        }

        private void CompleteSave(string res)
        {
            Debug.Log("RES " + res);
            // The response body is read as the player's place, then the level top is requested
            // with CompleteGetTop as the callback.
            var curUserPos = Convert.ToInt32(res);
            CurrentUserPosition = curUserPos;
            SocialServer.Instance.GetLevelTop(CompleteGetTop, Error, _curLevel, string.Empty);
        }

        private void CompleteGetTop(string res)
        {
            Debug.Log("1 "+ res);
            // The reply wraps the user list as a serialized string in resp, so it is deserialized
            // twice.
            var d = SerializeProxy.DeserializeObject<ComplexResponse>(res);
            if (d == null || d.resp == null)
            {
                return;
            }
            Users = SerializeProxy.DeserializeObject<UserForTop[]>(d.resp);
            if (Users == null || Users.Length == 0)
            {
                return;
            }

            // All rows are hidden first, so rows beyond this response's user count stay hidden.
            foreach (UserTopController t in TopUsers)
            {
                NGUITools.SetActive(t.gameObject, false);
            }

            var s = "LevelHightScore_" + _curLevel;
            var hs = Eprefs.GetInt(s, 0);
            var count = 0;
            var specUFound = false;
            foreach (var u in Users)
            {
                if (count < TopUsers.Length)
                {
                    // The row at the player's place shows the player with the local high score
                    // instead of the server entry at that place.
                    if (count == CurrentUserPosition)
                    {
                        TopUsers[count].SetSpecialUser(true, hs);
                        specUFound = true;
                        NGUITools.SetActive(TopUsers[count].gameObject, true);
                    }else
                    {
                        TopUsers[count].SetUser(u);
                        NGUITools.SetActive(TopUsers[count].gameObject, true);
                    }
                   
                }
                count++;
            }

            // If the player's place lies outside the visible rows, the last visible row is
            // replaced by the player; with 10 users, 5 rows and place 7, row 4 shows the player.
            if (!specUFound)
            {
                TopUsers[Mathf.Min(Users.Length, TopUsers.Length) - 1].SetSpecialUser(true, hs);
            }
            NGUITools.SetActive(TopBlock, true);
        }

        /// <summary>
        /// Failures from either server call are ignored, so the leaderboard block stays hidden.
        /// </summary>
        private void Error(string res, int error)
        {
        }


        protected override void CutsomDeActivate()
        {
            base.CutsomDeActivate();
            if (_c != null)
            {
                StopCoroutine(_c);
            }
        }

        /// <summary>
        /// Waits t seconds, then shows the star, plays its sound and spawns a pooled effect; the
        /// effect is attached and played only if the spawned object has ParticlesFromPool.
        /// </summary>
        private IEnumerator<WaitForSeconds> ActivateSomeStar(float t, GameObject s)
        {
            yield return new WaitForSeconds(t);
            NGUITools.SetActive(s, true);
            MasterAudio.PlaySound(SoundNames.StartFireOn.ToString());
            var effectGo = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(StarsEffect);
            var pfp = effectGo.GetComponent<ParticlesFromPool>();
            if (pfp == null)
            {
                Debug.LogError("ERORR NOT FOUND Stars Effect");
                yield break;
            }
            TormenexStatic.SetToParent(pfp.gameObject, s.transform);

            pfp.Play();
        }

        #endregion



        public void ButtonNext()
        {
            // Only regular levels continue from here; at or above GameOffset the button does
            // nothing.
            if (_curLevel >= ConfigGame.GameOffset)
            {
                return;
            }
            Eprefs.SetInt("LevelSelectToLoad", _curLevel + 1);
            var fgt = Eprefs.GetInt(SK.FirstRunGameTime, -1);
            var servTime = (int)TormenexStatic.GetCurTime();
            // A missing first run time is set to now, so on that call the elapsed time is zero
            // and, with a positive hour threshold, the first rate prompt cannot fire yet.
            if (fgt == -1)
            {
                Eprefs.SetInt(SK.FirstRunGameTime, servTime);
            }
            // When a prompt is due, the rate window opens instead of the main menu loading.
            if (CheckNeedRate(servTime))
            {
                SetUpdate(servTime);
            }else
            {
                WindowManager.instance.LoadSceneAsync(SceneNames.MainMenu, 0.0f);
            }
        }

        public void CloudNext()
        {
            WindowManager.instance.LoadSceneAsync(SceneNames.MainMenu, 0.0f);
        }

        //Проверяем, надо ли отображать запрос на рейтинг.
        private bool CheckNeedRate(int servTime)
        {
            var r = Eprefs.GetInt(SK.RateAppState , -1);
            // States 0 and 1 (rated, or never again) stop all prompts, as in the rate window.
            if (r == 0 || r == 1) return false;
            // -1 is the value when no state is stored: it needs enough runs and whole hours since
            // the first run, so 5 runs and 260000 elapsed units with an hour of 3600 give 72 and
            // qualify.
            if (r == -1)
            {
                var runs = Eprefs.GetInt(SK.CountRunGame, 0);
                var diff = (servTime - Eprefs.GetInt(SK.FirstRunGameTime, 0)) / _hour;
                if (runs >= CountRunGameToFirstPopUp && diff >= CountHoursPlayToFirstPopUp)
                {
                    return true;
                }
            }else
            {
                var runs = Eprefs.GetInt(SK.CountRunGame, 0);
                var runsL = Eprefs.GetInt(SK.CountRunGameOnLastRatePopUp, 0);
                var diff = (servTime - Eprefs.GetInt(SK.RateAppTimeOnLastRatePopUp, 0))/_hour;
                if (runs - runsL >= CountRunGameToRepeatPopUp && diff >= CountHoursPlayToRepeatPopUp)
                {
                    return true;
                }
               
            }
            return false;
        }

        private void SetUpdate(int servTime)
        {
            // Records the run count and time of this prompt so that the repeat thresholds in
            // CheckNeedRate count from here.
            Eprefs.SetInt(SK.CountRunGameOnLastRatePopUp, Eprefs.GetInt(SK.CountRunGame, 0));
            Eprefs.SetInt(SK.RateAppTimeOnLastRatePopUp, servTime);
            WindowManager.instance.OpenWindow(WindowNames.RateApp, false);
        }
    }

}
