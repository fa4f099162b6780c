/*
 * Runs the lost-level window. On activation it marks the loss for the level and logs an analytics
 * event with the level's state. It then shows one of six panels, chosen by lives left and by
 * whether the loss came from a butterfly. A successful shop purchase runs that choice again, so a
 * bought life switches the panel. Closing the window opens level select when lives remain and
 * otherwise loads the NotMayGame scene.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using Match3Core.ECS.Game.Stuff;
using Match3Core.GameAnalytic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    public class UIWindowLostEvent : SimpleWindow
    {
        public GameObject HasLifes;
        public GameObject NoLifesAds;
        public GameObject NoLifes;
        public GameObject HasLifesThief;
        public GameObject NoLifesAdsThief;
        public GameObject NoLifesThief;
        public SceneNames MayGame;
        public SceneNames NotMayGame;
        private List<GameObject> _groupToToggle;

		float _lastmusicvol;
		float _lastplaylvol;
		bool _callbackRecive;

        protected override void Init()
        {
            base.Init();
            // The six panels form one group; each UpdateView branch passes the whole group with
            // one member chosen to show.
            _groupToToggle = new List<GameObject>();
            _groupToToggle.Add( HasLifes );
            _groupToToggle.Add( NoLifesAds );
            _groupToToggle.Add( NoLifes );
            _groupToToggle.Add(HasLifesThief);
            _groupToToggle.Add(NoLifesAdsThief);
            _groupToToggle.Add(NoLifesThief);

            Messenger.AddListener<CurrencyController.BuysEnum>(BuyEvents.BuyFromShopSuccessful.ToString(), SuccessfulTransaction);
        }

        protected override void Destroyed()
        {
            base.Destroyed();
            Messenger.RemoveListener<CurrencyController.BuysEnum>(BuyEvents.BuyFromShopSuccessful.ToString(), SuccessfulTransaction);
        }

        private void SuccessfulTransaction( CurrencyController.BuysEnum item )
        {
            UpdateView();
        }

        protected override void CutsomActivate()
        {
            base.CutsomActivate();
            // Writes 1 under a per-level key, such as "LevelLose_12" for level 12.
            Eprefs.UpdateInt( "LevelLose_" + GameLoader.Instance.Level, 1 );

            // "uTurns" is "True" when at least one continue was bought during the level.
            Dictionary<string,string> analyticParams = new Dictionary<string, string>()
            {
                {"lvl", GameLoader.Instance.Level.ToString()},
                {"turn", GameLoader.Instance.CurGC.CurrentTurn.ToString()},
                {"life", CurrencyController.Instance.Hp.ToString()},
                {"type", GameLoader.Instance.CurGC.Ltype.ToString()},
                {"uBuster", GameLoader.Instance.CurGC.UserBusterOnLevel.ToString()},
                {"uSkill", GameLoader.Instance.CurGC.UserSkillOnLevel.ToString()},
                {"uTurns", (GameLoader.Instance.ContinueGameBuyed > 0).ToString()}
            };
            AnalyticController.Instance.LogEvent(AnalyticEvents.LostV3.ToString(), analyticParams);
            UpdateView();
        }

        private string GetZoneId()
        {
            return "rewardedVideo";
        }

        private bool AdsIsReady()
        {
            return false;
        }

        private void UpdateView()
        {
            if (CurrencyController.Instance.Hp > 0)
            {
                // Butterfly losses use the Thief variant of each panel.
                TormenexStatic.ToogleElements( _groupToToggle, GameLoader.Instance.CurGC.Ltype == LoosesTypes.ByButterfly ? HasLifesThief : HasLifes );
            }
            else if (AdsIsReady())
            {
                double time = TormenexStatic.GetCurTime();
                ObscuredInt lastTimeAds = Eprefs.GetInt( SK.LastTimeAds,0 );

                // The ad panel is chosen only when more than 3600 seconds have passed since the
                // time saved by ShowAds.
                if ( time > lastTimeAds + 3600 )
                {

                    AnalyticController.Instance.LogEvent(AnalyticEvents.AdsOffer.ToString(),
                        new Dictionary<string,string>
                            { { "lvl", GameLoader.Instance.Level.ToString() } } );
                    TormenexStatic.ToogleElements( _groupToToggle,  GameLoader.Instance.CurGC.Ltype ==  LoosesTypes.ByButterfly? NoLifesAdsThief :NoLifesAds );
				}
				else
					TormenexStatic.ToogleElements( _groupToToggle, GameLoader.Instance.CurGC.Ltype ==  LoosesTypes.ByButterfly? NoLifesThief:NoLifes );
            }
            else
            {
                TormenexStatic.ToogleElements( _groupToToggle, GameLoader.Instance.CurGC.Ltype ==  LoosesTypes.ByButterfly? NoLifesThief:NoLifes );
			}
        }

        /// <summary>
        /// Saves the current time as an int under the last-ad key, the value UpdateView compares
        /// against, and logs the click.
        /// </summary>
        public void ShowAds()
        {
            if (GameLoader.Instance != null)
            {
                double time = TormenexStatic.GetCurTime();
                Eprefs.SetInt( SK.LastTimeAds, (int)time );

                AnalyticController.Instance.LogEvent(AnalyticEvents.AdsClick.ToString(),
                    new Dictionary<string,string>
                        { { "lvl", GameLoader.Instance.Level.ToString() } } );
            }
        }

        private void RewardAdsResult()
        {
            StartCoroutine( WaitForNext() );
        }

        /// <summary>
        /// After five end-of-frame waits, it restores the saved master and playlist volumes, grants
        /// one life and logs the reward. It then refreshes the panel, which now shows a has-lives
        /// variant.
        /// </summary>
        private IEnumerator WaitForNext()
        {
            yield return  new WaitForEndOfFrame();
            yield return  new WaitForEndOfFrame();
            yield return  new WaitForEndOfFrame();
            yield return  new WaitForEndOfFrame();
            yield return  new WaitForEndOfFrame();

            MasterAudio.MasterVolumeLevel = _lastmusicvol;
            MasterAudio.PlaylistMasterVolume = _lastplaylvol;

            AnalyticController.Instance.LogEvent(AnalyticEvents.AdsReward.ToString(),
                new Dictionary<string, string>
                    { { "lvl", GameLoader.Instance.Level.ToString() } });
            CurrencyController cur = CurrencyController.Instance;
            cur.Hp += 1;

            Debug.Log("Video completed. User rewarded+1hp.");

            UpdateView();
        }

        protected override void CutsomDeActivate()
        {
            base.CutsomDeActivate();
            // The lives count at close time decides the route, so a life gained while the window
            // was open sends the player to level select.
            if ( CurrencyController.Instance.Hp > 0 )
            {
                AnalyticController.Instance.LogEvent(AnalyticEvents.RepeatGame.ToString(),
                    new Dictionary<string, string>
                        { { "lvl", GameLoader.Instance.Level.ToString() } });
                WindowManager.instance.OpenWindow( WindowNames.LevelSelect );
            }
            else
            {
                AnalyticController.Instance.LogEvent(AnalyticEvents.RepeatGameNoHp.ToString(),
                    new Dictionary<string, string>
                        { { "lvl", GameLoader.Instance.Level.ToString() } });
                WindowManager.instance.LoadSceneAsync( NotMayGame );
            }
        }
    }
}
