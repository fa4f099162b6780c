/*
 * Drives the window shown when the player runs out of turns. Activation shows the fade and
 * background, fills both continue-price labels, fills the recipe slots with goal progress, and
 * shows the bonus view for the number of continues already bought. BuyContinue either runs the
 * bonus coroutine, which ends by adding a continue and closing the window, or opens the money shop
 * when the purchase fails. ShowCloudAdventureNotification handles leaving: inside a level range it
 * goes through a one-time pop-up and then the main menu, and elsewhere it opens the lose window.
 * The ad-reward path restores the volumes held in the two volume fields and grants three turns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scipts.SelriRex.UI;
using Assets.Scripts.Match3;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Scipts.SelriRex.UI
{
    public class UIWindowEndTurns : SimpleWindow
    {

        public GameObject ButtonsDouble;
        public GameObject FadeBG;
        public GameObject Bg;
        public GameObject ButtonBonus;
        public float AnimationsDelay = 0.8f;

        public RecipeView[] Reciepts;
        public UIGrid RecipeGrid;
        public UILabel MoneyLabel;

        public UILabel MoneyLabelBonus;
        public BonusInfoController[] BonusesView;

        public GameObject DefaulContent;
        public GameObject CloudPopUp;
        public GameObject MarkDontShow;
        private bool showCloudAdventurePopUp;
        private float _lastmusicvol;
        private float _lastplaylvol;
        private bool _callbackRecive;
        protected override void CutsomActivate()
        {
            base.CutsomActivate();
            NGUITools.SetActive(FadeBG,true);
            NGUITools.SetActive(Bg,true);
            UpdateView();
        }

        protected override void Init()
        {
            // Mirrors the stored CloudInfoPopUp flag. When it is true the pop-up is treated as
            // already seen, so the first ShowCloudAdventureNotification call inside the level
            // range goes straight to the main menu.
            if (!Eprefs.GetBool(SK.CloudInfoPopUp))
            {
                showCloudAdventurePopUp = false;
            }
            else
            {
                showCloudAdventurePopUp = true;
            }
        }

        private void UpdateView()
        {
            var curtime = TormenexStatic.GetCurTime();
            var normalWindow = false;

            
            MoneyLabel.text = CurrencyController.Instance.GetPriceContinueGame().ToString();
            MoneyLabelBonus.text = CurrencyController.Instance.GetPriceContinueGame().ToString();

           

            // Passes only when the current time is more than 900 past the time ShowAds last stored
            // under LastTimeAds2.
            normalWindow = normalWindow && curtime > (int) Eprefs.GetInt(SK.LastTimeAds2, 0) + 900;
            if (normalWindow)
            {
                AnalyticController.Instance.LogEvent(AnalyticEvents.AdsContinueOffer.ToString(), new Dictionary<string, string>() { { "lvl", GameLoader.Instance.Level.ToString() } });
            }
            var idx = 0;
            foreach (var RecipeItem in GameLoader.Instance.CurGC.FirstRecipe)
            {
                // When there are more goals than slots, the extra goals are not shown; the live
                // list keeps them.
                if (idx >= Reciepts.Length)
                {
                    break;
                }
                // FirstRecipe and CurLevelSettings.Recipe are read with the same idx, so the level
                // settings must list at least as many goals, in the same order.
                Reciepts[idx].RecieptSprite.spriteName = RecipeItem.ParamItem.GetViewName(false);
                // CountItem is the amount still missing, so the shown value is target minus
                // remaining. With a target of 10 and 3 remaining this shows 7/10, and the first
                // number is in red NGUI colour markup. It turns black only once the remaining
                // count reaches 0.
                Reciepts[idx].RecieptLabel.text = String.Format("{0}{1}{2}/{3}{4}", (RecipeItem.CountItem == 0) ? "[000000]" : "[FF0000]",
                    GameLoader.Instance.CurGC.CurLevelSettings.Recipe[idx].CountItem - RecipeItem.CountItem, "[-][000000]",GameLoader.Instance.CurGC.CurLevelSettings.Recipe[idx].CountItem, "[-]");
                NGUITools.SetActive(Reciepts[idx].gameObject, true);
                idx++;
            }
            // Slots left over after the goals are hidden, so the grid repositions only the visible
            // ones.
            for (var i = idx; i < Reciepts.Length; i++)
            {
                NGUITools.SetActive(Reciepts[i].gameObject, false);
            }
            RecipeGrid.repositionNow = true;
            RecipeGrid.Reposition();
            if (normalWindow)
            {
                NGUITools.SetActive(ButtonsDouble, true);
                NGUITools.SetActive(ButtonBonus, false);
                foreach (var bonusInfoController in BonusesView)
                {
                   NGUITools.SetActive(bonusInfoController.gameObject,false);
                }
            }
            else
            {
                NGUITools.SetActive(ButtonsDouble,false);
                NGUITools.SetActive(ButtonBonus, true);
                GameObject[] objs = new GameObject[BonusesView.Length];
                for (var i = 0; i < BonusesView.Length; i++)
                {
                    objs[i] = BonusesView[i].gameObject;
                }
                // The bought-continues count picks the bonus view and is clamped to the last one.
                // With four views, counts 0 and 2 pick views 0 and 2, and a count of 5 picks view
                // 3.
                var cont = GameLoader.Instance.ContinueGameBuyed >= BonusesView.Length ? BonusesView.Length - 1 : GameLoader.Instance.ContinueGameBuyed;
                TormenexStatic.ToogleElements(objs, BonusesView[cont].gameObject);
            }
        }

        public void BuyContinue()
        {
            if (GameLoader.Instance.BuyContinueGame())
            {
                StartCoroutine(DoContinueAfterAnimation());
            }
            else
            {
                WindowManager.instance.OpenWindow(WindowNames.BuyMoney);
            }
        }

        public void ShowCloudAdventureNotification()
        {
            // Both bounds are exclusive, so levels 30000 and 45000 themselves take the lose-window
            // branch.
            if ((int) GameLoader.Instance.Level > 30000 && (int) GameLoader.Instance.Level < 45000)
            {
                if (!showCloudAdventurePopUp)
                {
                    showCloudAdventurePopUp = true;
                    NGUITools.SetActive(DefaulContent, false);
                    NGUITools.SetActive(CloudPopUp, true);
                }
                else
                {
                    // Stores 4 when CloudFirstChestComplete is set and 1 otherwise, before the
                    // main menu scene loads.
                    Eprefs.SetInt("LevelMaxReachedInClouds",Eprefs.GetBool(SK.CloudFirstChestComplete) ? 4 : 1);
                    WindowManager.instance.LoadSceneAsync(SceneNames.MainMenu);
                }
            }
            else
            {
                WindowManager.instance.OpenWindow(WindowNames.Loose);
                DeactivateThis();
            }
        }

        public void CloseCloudPopUp()
        {
            NGUITools.SetActive(DefaulContent, true);
            NGUITools.SetActive(CloudPopUp, false);
        }

        public void DontShowCheck()
        {
            // Flips the stored flag and shows the mark to match. The showCloudAdventurePopUp field
            // is read only in Init, so this window instance keeps its current behaviour.
            Eprefs.SetBool(SK.CloudInfoPopUp,!Eprefs.GetBool(SK.CloudInfoPopUp));
            NGUITools.SetActive(MarkDontShow,Eprefs.GetBool(SK.CloudInfoPopUp));
        }

        private void ConfigurateWindow()
        {
            NGUITools.SetActive(FadeBG, false);
            NGUITools.SetActive(Bg, false);
        }

        
        private IEnumerator DoContinueAfterAnimation()
        {
            // The bonus tier is one less than the bought-continues count and is clamped to the
            // last view. A count of 3 gives tier 2, which grants one SLopata skill and a BBum
            // buster. Tier 0 grants nothing.
            var bonusindex = GameLoader.Instance.ContinueGameBuyed-1;
            bonusindex = bonusindex >= BonusesView.Length ? BonusesView.Length - 1 : bonusindex;
            switch (bonusindex)
            {
                case 0:
                    break;
                case 1:
                    // Hides the fade and background before the bonus animation. The reward is
                    // applied only after AnimationsDelay seconds.
                    ConfigurateWindow();
                    BonusesView[bonusindex].ActivateAnimations();
                    yield return new WaitForSeconds(AnimationsDelay);
                    SkillsController.Instance.AddBusterToBoard(new []
                    {
                        Busters.BBlini
                    });
                    break;
                case 2:
                    ConfigurateWindow();
                    BonusesView[bonusindex].ActivateAnimations();
                    yield return new WaitForSeconds(AnimationsDelay);
                    Eprefs.UpdateInt("Skill_" + Skills.SLopata, 1);
                    // Tells ChangeSkillCount listeners which skill's stored count was updated.
                    Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(),Skills.SLopata);
                    SkillsController.Instance.AddBusterToBoard(new[]
                    {
                        Busters.BBum
                    });
                    break;
                case 3:
                    ConfigurateWindow();
                    BonusesView[bonusindex].ActivateAnimations();
                    yield return new WaitForSeconds(AnimationsDelay);
                    Eprefs.UpdateInt("Skill_" + Skills.SKistochka, 1);
                    Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(), Skills.SKistochka);
                    SkillsController.Instance.AddBusterToBoard(new[]
                    {
                        Busters.BBlini,
                        Busters.BBum
                    });
                    break;
                default:
                    // Tiers outside 0 to 3, such as -1 when the count is 0, only log. The continue
                    // below is still added.
                    Debug.LogError("Incorrected State");
                    break;
            }
            // Runs after every tier, so a continue is always recorded before the window closes.
            GameLoader.Instance.CurGC.AddContinueGame();
            DeactivateThis();
        }

        private string GetZoneId()
        {
            return "rewardedVideo";
        }
        public void ShowAds()
        {
            var curtime = TormenexStatic.GetCurTime();
            // The stored time is what the LastTimeAds2 check in UpdateView compares against.
            Eprefs.SetInt(SK.LastTimeAds2, (int) curtime);
            AnalyticController.Instance.LogEvent(AnalyticEvents.AdsContinue.ToString(), new Dictionary<string, string>()
            {
                {"lvl", GameLoader.Instance.Level.ToString()}
            });

        }

        private void RewardAdsResult()
        {
            StartCoroutine(WaitForNext());
        }

        private IEnumerator WaitForNext()
        {
            // Five end-of-frame waits pass before the reward is applied.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            // Puts back the master and playlist volumes held in _lastmusicvol and _lastplaylvol.
            MasterAudio.MasterVolumeLevel = _lastmusicvol;
            MasterAudio.PlaylistMasterVolume = _lastplaylvol;
            AnalyticController.Instance.LogEvent(AnalyticEvents.AdsContinueReward.ToString(), new Dictionary<string, string>()
            {
                {"lvl", GameLoader.Instance.Level.ToString()}
            });
            // Grants three turns and then calls PlayerMayTurn with false before closing.
            GameLoader.Instance.CurGC.AddTurnsToContinue(3);
            GameLoader.Instance.CurGC.PlayerMayTurn(false);
            DeactivateThis();
        }
    }
}
