using System;
using I2.Loc;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The options area's parts of both scenes: the options window (music, sound, helpers and 3D
    /// quality, with the link, mail, promo-code, rate and exit buttons), the rate window, the button that opens
    /// the options, and the scene components of localization, A/B groups and statistics.
    /// </summary>
    public static class OptionsWindows
    {
        /// <summary>The options and rate windows among the scene's popups.</summary>
        public static void Build(Transform popups)
        {
            var config = ConfigManager.GetConfig();
            var options = Player.Build.Window<UIWindowOptions>(popups, WindowNames.Options, 2, w =>
            {
                w.LeftOn = Quality(w.transform, "ButtonQualityLow", QualityPrefixs.X1_, out w.LeftOff);
                w.CenterOn = Quality(w.transform, "ButtonQualityMedium", QualityPrefixs.X2_, out w.CenterOff);
                w.RightOn = Quality(w.transform, "ButtonQualityHigh", QualityPrefixs.X4_, out w.RightOff);
            });
            Label(options.transform, "Title", "OptionsTitle");
            Label(options.transform, "VersionTitle", LK.VersionInOption);
            Player.Build.Add<SimpleSpLoc>(Player.Build.Obj("Logo", options.transform), s =>
            {
                s.spname = "imagelogo";
                s.SpriteToUpdate = s.gameObject.AddComponent<UISprite>();
                s.SpriteToUpdate.spriteName = ScriptLocalization.Get(s.spname);
            });
            Toggle<UIEcButtonMusic>(options.transform, "ButtonMusic", "music");
            Toggle<UIEcButtonSound>(options.transform, "ButtonSound", "sound");
            Toggle<UIEcButtonHelpers>(options.transform, "ButtonHelpers", "helpers");
            Small<UIEcButtonOpenUrl>(options.transform, "ButtonOpenUrl").Url = config.GetAppUrl();
            Small<UIEcButtonSendEmail>(options.transform, "ButtonSendEmail").AddToTitle = "[" + config.ProjectName + "]";
            Small<UIEcButtonOpenWindowMail>(options.transform, "ButtonMail").MailAddToTitle = "[" + config.ProjectName + "]";
            Small<UIEcButtonOpenWindow>(options.transform, "ButtonPromo").WindowToActivate = WindowNames.Promo;
            var rate = Small<UIEcButtonRateApp>(options.transform, "ButtonRateApp");
            rate.ButtonType = UIEcButtonRateApp.RateButtonType.RateNow;
            rate.LoadMenuAfter = false;
            Small<UIEcButtonExitApp>(options.transform, "ButtonExitApp");
            Small<UIEcButtonCloseParentWindow>(options.transform, "ButtonClose");

            var rateWindow = Player.Build.Window<UIWindowRateApp>(popups, WindowNames.RateApp, 2);
            Label(rateWindow.transform, "Title", "RateAppTitle");
            foreach (UIEcButtonRateApp.RateButtonType type in Enum.GetValues(typeof(UIEcButtonRateApp.RateButtonType)))
                Small<UIEcButtonRateApp>(rateWindow.transform, "Button" + type).ButtonType = type;
        }

        /// <summary>The button that opens the options window.</summary>
        public static GameObject Opener(Transform parent)
        {
            var go = Player.Build.Button(parent, "ButtonOptions", typeof(UIEcButtonOpenWindow), typeof(UIEcButtonMasterAudio));
            go.GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.Options;
            return go;
        }

        /// <summary>
        /// The scene components: A/B group registration and statistics under root, and the language
        /// check on a root of its own (it keeps itself across scene loads), returned to be woken first.
        /// </summary>
        public static GameObject Components(Transform root)
        {
            Player.Build.Add<AutoAbTestRegister>(Player.Build.Obj("AbTest" + (int)AbTestNames.Test13, root), a =>
            {
                a.AbTestNum = (int)AbTestNames.Test13;
                a.GroupsWeight = new[] { 1, 1, 1 };
                a.OnlyForNewUsers = true;
            });
            Player.Build.Add<AutoAbTestRegister>(Player.Build.Obj("AbTest" + (int)AbTestNames.Test14, root), a =>
            {
                a.AbTestNum = (int)AbTestNames.Test14;
                a.GroupsWeight = new[] { 1, 1, 1, 1, 1 };
                a.OnlyForNewUsers = true;
            });
            var statistics = Player.Build.Obj("Statistics", root);
            Player.Build.Add<GameStatistics>(statistics);
            Player.Build.Add<StatisticsController>(statistics);
            var localization = Player.Build.Obj("LocolazeRes");
            Player.Build.Add<LocolazeRes>(localization);
            return localization;
        }

        /// <summary>
        /// The level select's ads booster, on which the A/B groups act: a tap switches it, and the
        /// groups show it locked, counting down to the next ad, or as no ad ready.
        /// </summary>
        public static void AdsBooster(Assets.Scripts.Match3.UI.UIWindowLevelSelect select)
        {
            var ads = select.AdsBuster;
            ads.gameObject.AddComponent<BoxCollider>();
            ads.gameObject.AddComponent<UIEcButtonBaseNgui>().IsCheckForClick = false;
            ads.gameObject.AddComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(select, "SelectAdsBuster"));
            Face(ads.BonusBgLock.transform, "Sprite", "ads_lock");
            Face(ads.BonusBgUnLock.transform, "Sprite", "ads_on");
            ads.BonusBgLock.SetActive(false);
            ads.BonusBgUnLock.SetActive(false);
            Face(select.NoAdsBusterView.transform, "Sprite", "ads_none");
            select.TimerForAds.transform.SetParent(select.AdsTimer.transform, false);
            select.AdsTimer.SetActive(false);
        }

        /// <summary>A label that shows its term's text.</summary>
        private static UILabel Label(Transform parent, string name, string term)
        {
            var label = Player.Build.Child<UILabel>(parent, name);
            label.gameObject.AddComponent<Localize>().mTerm = term;
            return label;
        }

        /// <summary>A small button of the options: its logic, a click sound and the analytics mark.</summary>
        private static T Small<T>(Transform parent, string name) where T : Component
        {
            return Player.Build.Button(parent, name, typeof(T), typeof(UIEcButtonMasterAudio), typeof(UIEcButtonAnalytic)).GetComponent<T>();
        }

        /// <summary>An on/off button: its two faces are sprites named after what it switches.</summary>
        private static void Toggle<T>(Transform parent, string name, string sprite) where T : Component
        {
            var go = Player.Build.Obj(name, parent);
            var on = Face(go.transform, "OnSprite", sprite + "_on");
            var off = Face(go.transform, "OffSprite", sprite + "_off");
            var logic = go.AddComponent<T>();
            typeof(T).GetField("OnSprite").SetValue(logic, on);
            typeof(T).GetField("OffSprite").SetValue(logic, off);
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIEcButtonBaseNgui>().IsCheckForClick = false;
            Player.Build.Fill(go.AddComponent<UIEcButtonMasterAudio>());
            Player.Build.Fill(go.AddComponent<UIEcButtonAnalytic>());
        }

        /// <summary>A 3D-quality button: its "on" face is returned, its "off" face given out.</summary>
        private static GameObject Quality(Transform parent, string name, QualityPrefixs quality, out GameObject off)
        {
            var button = Small<UIEcButtonChangeQuality3D>(parent, name);
            button.SetQulity = quality;
            off = Face(button.transform, "Off", "quality_" + quality + "off");
            return Face(button.transform, "On", "quality_" + quality + "on");
        }

        private static GameObject Face(Transform parent, string name, string sprite)
        {
            var go = Player.Build.Obj(name, parent);
            go.AddComponent<UISprite>().spriteName = sprite;
            return go;
        }
    }
}
