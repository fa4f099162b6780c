/*
 * Drives the options popup from the map and from a level's HUD through Game.Execute clicks. Each
 * test then checks stored flags in Eprefs and PlayerPrefs, MasterAudio volumes, and which On or
 * Off child objects exist. Persistence is tested by calling PlayerPrefs.Save and then Game.Start,
 * which rebuilds the scene from the saved values. Other tests read recorded outputs
 * (Application.OpenedUrls, Application.QuitRequested and Flurry.Events), clearing them first, and
 * broadcast Messenger events directly to stand for a language change or an answer from the time
 * server.
 */
using System.Linq;
using Assets.Scripts.Match3;
using DarkTonic.MasterAudio;
using FlurrySDK;
using I2.Loc;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The options area through the scenes as player/ builds them: the options window's switches, the
/// texts of the language source, the link, rate and exit buttons, and the A/B groups.
/// </summary>
public class OptionsTests
{
    private const string Options = "UI Root/Popups/WINDOW Options Group 2/";
    /// <summary>
    /// There are two ways into the same popup: this button on the chapter map and the next one in
    /// the level HUD.
    /// </summary>
    private const string MapOptions = "UI Root/WINDOW ChapterSelect Group 0/ButtonOptions";
    private const string HudOptions = "UI Root/WINDOW MainGameView Group 1/ButtonOptions";

    /// <summary>
    /// Takes no preference overrides: prefs are wiped and the game starts on defaults.
    /// </summary>
    private static void StartMenu()
    {
        TestSetup.FreshPrefs();
        Game.Start();
    }

    private static bool Shown(string path)
    {
        return Game.Find(path) != null;
    }

    [Fact]
    public void MusicAndSoundSwitchOffAndStayOffAfterARestart()
    {
        StartMenu();
        Game.Execute("click " + MapOptions);
        Assert.True(Shown(Options + "ButtonSound/OnSprite"));

        Game.Execute("click " + Options + "ButtonSound");
        Game.Execute("click " + Options + "ButtonMusic");

        // After one tap each, both flags are stored true, meaning switched off, and both master
        // volumes fall to 0.
        Assert.True(Eprefs.GetBool(SK.SoundState));
        Assert.True(Eprefs.GetBool(SK.MusicState));
        Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
        Assert.Equal(0f, MasterAudio.PlaylistMasterVolume);
        Assert.True(Shown(Options + "ButtonSound/OffSprite"));
        // Music's off state is checked by the absence of OnSprite rather than the presence of
        // OffSprite.
        Assert.False(Shown(Options + "ButtonMusic/OnSprite"));

        // After saving and restarting, the volume is already 0 before the options are opened, so
        // the off state is read back from prefs at start.
        PlayerPrefs.Save();
        Game.Start();
        Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
        Game.Execute("click " + MapOptions);
        Assert.True(Shown(Options + "ButtonMusic/OffSprite"));
        // One tap turns sound back on and restores the master volume to 1.
        Game.Execute("click " + Options + "ButtonSound");
        Assert.Equal(1f, MasterAudio.MasterVolumeLevel);
        Assert.True(Shown(Options + "ButtonSound/OnSprite"));
    }

    [Fact]
    public void OneTapSwitchesTheSoundOffInALevel()
    {
        // StartLevel leaves the test in a running level, where the options open from the HUD.
        GameTests.StartLevel();
        Game.Execute("click " + HudOptions);

        Game.Execute("click " + Options + "ButtonSound");

        Assert.Equal(0f, MasterAudio.MasterVolumeLevel);
        Assert.True(Shown(Options + "ButtonSound/OffSprite"));
    }

    /// <summary>Whether, within the idle time that brings a hint and a little more, a piece plays the hint.</summary>
    private static bool HintShown()
    {
        // Polls about 30 times a second for GemsHelpCooldown plus one spare second, which is long
        // enough for an idle hint to start.
        float until = Time.time + BoardVisualController.Instance.GemsHelpCooldown + 1f;
        while (Time.time < until)
        {
            Game.Wait(1 / 30f);
            // A hint counts as any piece whose AnimTipTransform scale differs from one. The method
            // returns on the first such frame, so a shown hint does not use up the whole wait.
            if (Object.FindObjectsOfType<GemMono>().Any(g => g.AnimTipTransform.transform.localScale != Vector3.one)) return true;
        }
        return false;
    }

    [Fact]
    public void TheHelpersSwitchTurnsTheIdleMoveHintsOff()
    {
        GameTests.StartLevel();
        // With default settings, an idle board plays a hint within the cooldown.
        Assert.True(HintShown());

        Game.Execute("click " + HudOptions);
        Game.Execute("click " + Options + "ButtonHelpers");
        Assert.True(Eprefs.GetBool(SK.DisableHelpers));
        Assert.True(Shown(Options + "ButtonHelpers/OffSprite"));

        // The Game scene is reloaded so the new board reads DisableHelpers at start. Settle lets
        // the load finish before the goals window is dismissed.
        SceneManager.LoadScene("Game");
        Game.Settle();
        Game.Execute("click " + GameTests.Play);
        Assert.False(HintShown());
    }

    [Fact]
    public void TheQualityButtonsSwitchTheModelPrefix()
    {
        GameTests.StartLevel();
        Game.Execute("click " + HudOptions);
        Assert.True(Shown(Options + "ButtonQualityMedium/On"));

        Game.Execute("click " + Options + "ButtonQualityHigh");

        // High quality sets the model prefix to X4_, moving the On marker away from Medium, the
        // default on this run.
        Assert.Equal(QualityPrefixs.X4_, GameQualityController.QualityModelPrefix);
        Assert.True(Shown(Options + "ButtonQualityHigh/On"));
        Assert.False(Shown(Options + "ButtonQualityMedium/On"));
        PlayerPrefs.Save();
        // After save and restart, the map's options still show High on and Low off.
        Game.Start();
        Game.Execute("click " + MapOptions);
        Assert.True(Shown(Options + "ButtonQualityHigh/On"));
        Assert.True(Shown(Options + "ButtonQualityLow/Off"));
    }

    [Fact]
    public void LabelsShowTheTermsOfTheCurrentLanguage()
    {
        StartMenu();
        try
        {
            Game.Execute("click " + MapOptions);
            Assert.Equal("Options", GameTests.Text(Options + "Title"));
            // ScriptLocalization gives the English text of the version term.
            Assert.Equal("Version", ScriptLocalization.Get(LK.VersionInOption));

            LocalizationManager.CurrentLanguage = "Russian";
            // Labels refresh when UpdateLanguage is broadcast after the language is set.
            Messenger.Broadcast(TormenexEvents.UpdateLanguage.ToString());
            Assert.Equal("Настройки", GameTests.Text(Options + "Title"));
            // The logo sprite is localized as well, switching to logo_ru.
            Assert.Equal("logo_ru", Game.Find(Options + "Logo").GetComponent<UISprite>().spriteName);
            // A start in Russian: the logo takes its term as the scene is built.
            Game.Start();
            Assert.Equal("logo_ru", Game.Find(Options + "Logo").GetComponent<UISprite>().spriteName);

            // A term the source lacks: I2 gives no text, and the label keeps what it showed.
            Assert.Null(ScriptLocalization.Get("NoSuchTerm"));
            Game.Find(Options + "Title").GetComponent<Localize>().SetTerm("NoSuchTerm");
            Assert.Equal("Настройки", GameTests.Text(Options + "Title"));
        }
        finally
        {
            // Reset restores the language for other tests even when an assertion above fails.
            LocalizationManager.Reset();
        }
    }

    [Fact]
    public void LinkAndMailButtonsOpenTheirAddressesAndExitQuits()
    {
        StartMenu();
        // The URL list is cleared after start, so indices 0 and 1 are the two link clicks below,
        // in click order.
        Application.OpenedUrls.Clear();
        Game.Execute("click " + MapOptions);
        var config = ConfigManager.GetConfig();

        Game.Execute("click " + Options + "ButtonOpenUrl");
        Game.Execute("click " + Options + "ButtonSendEmail");
        Game.Execute("click " + Options + "ButtonExitApp");

        Assert.Equal(config.GetAppUrl(), Application.OpenedUrls[0]);
        // The mail link carries the support address and a fixed subject and body start, all
        // percent-encoded.
        Assert.StartsWith("mailto:" + config.SupportEmail + "?subject=%5BMIMMCH%5D%20Support%20request&body=vers%201.0", Application.OpenedUrls[1]);
        // The body includes the stored user key, with the device's unique identifier as the
        // default when none is stored.
        Assert.Contains("deviceUniqueIdentifier%20" + Eprefs.GetString(SK.UserKey, SystemInfo.deviceUniqueIdentifier), Application.OpenedUrls[1]);
        // The exit button requests a quit, which is recorded as a flag the test can check.
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void TheRateWindowComesAfterEnoughRunsAndTimeAndNotAgainOnceAnswered()
    {
        TestSetup.FreshPrefs();
        // Ten runs are set and saved before start, so the run-count condition is already met.
        PlayerPrefs.SetInt("CountRunGame", 10);
        PlayerPrefs.Save();
        Game.Start();
        Application.OpenedUrls.Clear();
        // The time server's first answer is the start of play; later answers are broadcast here.
        int start = Eprefs.GetInt(SK.FirstRunGameTime, -1), hour = 3600;
        // The first-run time must have been stored as a positive value.
        Assert.InRange(start, 1, int.MaxValue);
        // 71 hours after the first run is too early; 72 hours opens the window, so the threshold
        // lies within that last hour.
        Messenger.Broadcast(TormenexEvents.AnswerFromTimeServer.ToString(), start + 71 * hour);
        Assert.False(GameTests.IsOpen(WindowNames.RateApp));

        Messenger.Broadcast(TormenexEvents.AnswerFromTimeServer.ToString(), start + 72 * hour);
        Assert.True(GameTests.IsOpen(WindowNames.RateApp));
        Assert.Equal("Do you like the game?", GameTests.Text("UI Root/Popups/WINDOW RateApp Group 2/Title"));
        Game.Execute("click UI Root/Popups/WINDOW RateApp Group 2/ButtonRateNow");

        // Rate Now stores RateAppState 1 and opens the app URL exactly once.
        Assert.Equal(1, Eprefs.GetInt(SK.RateAppState));
        Assert.Equal(new[] { ConfigManager.GetConfig().GetAppUrl() }, Application.OpenedUrls);
        PlayerPrefs.SetInt("CountRunGame", 20);
        // Even with 20 runs and 500 hours, the stored answer keeps the window closed.
        Messenger.Broadcast(TormenexEvents.AnswerFromTimeServer.ToString(), start + 500 * hour);
        Assert.False(GameTests.IsOpen(WindowNames.RateApp));
    }

    [Fact]
    public void AFirstStartDrawsAndLogsTheABGroups()
    {
        Flurry.Events.Clear();
        StartMenu();

        // Collects the abid of every ABTestV2 event, in logging order.
        var logged = Flurry.Events.Where(e => e.Key == AnalyticEvents.ABTestV2.ToString()).Select(e => e.Value["abid"]).ToList();
        // Exactly two events are expected, test 13 then test 14, each formatted as test number,
        // underscore, drawn group.
        Assert.Equal(new[] { "13_" + Eprefs.GetInt(SK.InAbTestGroupPrefix + 13, -1), "14_" + Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, -1) }, logged);
        // Groups lie in 0 to 2 for test 13 and 0 to 4 for test 14; a missing value would read as
        // -1 and fail.
        Assert.InRange(Eprefs.GetInt(SK.InAbTestGroupPrefix + 13, -1), 0, 2);
        Assert.InRange(Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, -1), 0, 4);

        Flurry.Events.Clear();
        PlayerPrefs.Save();
        // A restart with saved prefs logs no ABTestV2 event, so groups are drawn and logged only
        // on a first start.
        Game.Start();
        Assert.DoesNotContain(Flurry.Events, e => e.Key == AnalyticEvents.ABTestV2.ToString());

        // New players do not all draw the same groups.
        var draws = Enumerable.Range(0, 5).Select(i => { StartMenu(); return Eprefs.GetInt(SK.InAbTestGroupPrefix + 13, -1) + "_" + Eprefs.GetInt(SK.InAbTestGroupPrefix + 14, -1); });
        Assert.True(draws.Distinct().Count() > 1);
    }
}
