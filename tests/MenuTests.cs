/*
 * Drives the MainMenu scene end to end. Each test starts it through TestSetup.StartMenu, sends
 * text commands such as click, wait and board through Game.Execute, and then checks PlayerPrefs
 * keys, open windows and labels found by hierarchy path. The path helpers build those paths: Icon
 * turns a level number into its icon on chapter 0's map, and Shown treats any object that resolves
 * as present. Several tests restart the menu partway through with different preference values, and
 * the assertions after that restart describe the new start. When a click loads the Game scene, the
 * test carries on there with the GameTests helpers.
 */
using System.Linq;
using System.Collections.Generic;
using Assets.Scripts.Match3;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The MainMenu scene as player/ builds it, driven with the player's own commands; where a job
/// crosses to the Game scene the test follows it there.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Prefix of the chapter map window; it ends with a slash so child names can be appended
    /// directly.
    /// </summary>
    private const string Map = "UI Root/WINDOW ChapterSelect Group 0/";
    /// <summary>
    /// Prefix of the level select popup, which opens over the map when an open level is tapped.
    /// </summary>
    private const string Select = "UI Root/Popups/WINDOW LevelSelect Group 2/";

    /// <summary>
    /// Level numbers are 1-based but the LevelPos children are 0-based, so level 1 resolves to
    /// LevelPos0 and level 12 to LevelPos11.
    /// </summary>
    private static string Icon(int level)
    {
        return Map + "Map/ChaptersGrid/Chapter0/Path/LevelPos" + (level - 1) + "/LevelIcon(Clone)/";
    }

    /// <summary>
    /// Gets the chapter select window by name and casts it; any other window type under that name
    /// would throw InvalidCastException.
    /// </summary>
    private static MenuChapterLoader Loader
    {
        get { return (MenuChapterLoader)WindowManager.instance.GetWindowByName(WindowNames.ChapterSelect); }
    }

    /// <summary>
    /// A path counts as shown only when Game.Find resolves it to a non-null object.
    /// </summary>
    private static bool Shown(string path)
    {
        return Game.Find(path) != null;
    }

    /// <summary>From the map into level 1 and past its goals window.</summary>
    private static void PlayLevel1()
    {
        // Tapping the icon opens level select and Play loads the Game scene. The scene check comes
        // before the last click because GameTests.Play is a path in the Game scene.
        Game.Execute("click " + Icon(1));
        Game.Execute("click " + Select + "ButtonPlay");
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Game.Execute("click " + GameTests.Play);
    }

    [Fact]
    public void AFirstRunOpensTheMapWithLevel1Open()
    {
        TestSetup.StartMenu();

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        // First-run starting values: five lives, no money and three of the BBum booster.
        Assert.Equal(5, PlayerPrefs.GetInt("HpCount"));
        Assert.Equal(0, PlayerPrefs.GetInt("MoneyCount"));
        Assert.Equal(3, PlayerPrefs.GetInt("Buster_" + Busters.BBum));
        Assert.Equal("1", GameTests.Text(Icon(1) + "NumberLabel"));
        // An open icon has PostomentOn and a number label, while the locked level 2 has
        // PostomentOf and no number.
        Assert.True(Shown(Icon(1) + "PostomentOn"));
        Assert.True(Shown(Icon(2) + "PostomentOf"));
        Assert.False(Shown(Icon(2) + "NumberLabel"));
        // The map's heart and mail counters match those preference values.
        Assert.Equal("5", GameTests.Text(Map + "Hearts/CountHeals"));
        Assert.Equal("0", GameTests.Text(Map + "Mail/Mails"));
    }

    [Fact]
    public void AnOpenLevelOpensLevelSelectALockedOneDoesNot()
    {
        TestSetup.StartMenu();
        // The locked level 2 is tapped first to show that it opens nothing.
        Game.Execute("click " + Icon(2));
        Assert.False(GameTests.IsOpen(WindowNames.LevelSelect));

        Game.Execute("click " + Icon(1));

        Assert.True(GameTests.IsOpen(WindowNames.LevelSelect));
        // Opening a level stores it under LevelSelectToLoad, the same level the map's own Play
        // button opens in a later test.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelSelectToLoad"));
        Assert.Equal("Level 1", GameTests.Text(Select + "LevelNumberLabel"));
        Assert.Equal("Collect the goals", GameTests.Text(Select + "DescriptionLabel").Trim());
        // Booster0 shows the three BBum boosters of a first run.
        Assert.Equal("3", GameTests.Text(Select + "Boosters/Booster0/CountBusters"));

        // After a restart with zero lives, the same tap opens the need-hearts window and level
        // select stays closed.
        TestSetup.StartMenu(("HpCount", 0));
        Game.Execute("click " + Icon(1));
        Assert.True(GameTests.IsOpen(WindowNames.NeedHears));
        Assert.False(GameTests.IsOpen(WindowNames.LevelSelect));
    }

    [Fact]
    public void ASelectedBoosterGoesIntoTheLevelAndIsSpent()
    {
        TestSetup.StartMenu();
        var progress = new List<float>();
        // The listener is registered before Play, so the progress value 0 broadcast when loading
        // starts is captured.
        Messenger.AddListener<float>(TormenexEvents.LoadingSceneProgress.ToString(), progress.Add);
        Game.Execute("click " + Icon(1));
        // Tapping Booster0's unlocked background selects it, and ActivateMark appears to show the
        // choice.
        Game.Execute("click " + Select + "Boosters/Booster0/BonusBgUnLock");
        Assert.True(Shown(Select + "Boosters/Booster0/ActivateMark"));

        Game.Execute("click " + Select + "ButtonPlay");

        Assert.Contains(0f, progress);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(1, (int)GameLoader.Instance.Level);
        // The chosen booster reaches the level through BusterSlot keys: slot 0 holds BBum's enum
        // value and the unused slot 1 stays 0.
        Assert.Equal((int)Busters.BBum, PlayerPrefs.GetInt("BusterSlot_0"));
        Assert.Equal(0, PlayerPrefs.GetInt("BusterSlot_1"));
        Game.Execute("click " + GameTests.Play);
        // Once the goals window is dismissed, the board holds a piece of type Diag.
        Assert.Contains(GameTests.Gc.CurrentBoard.Cast<Gem>(), g => g.GType == GemTypes.Diag);
        // The stock is spent only after a move is played: BBum goes from 3 to 2 and slot 0 is
        // cleared.
        GameTests.PlayAMove();
        Assert.Equal(2, PlayerPrefs.GetInt("Buster_" + Busters.BBum));
        Assert.Equal(0, PlayerPrefs.GetInt("BusterSlot_0"));
    }

    [Fact]
    public void WinningOrLeavingALevelReturnsToTheMap()
    {
        TestSetup.StartMenu();
        PlayLevel1();
        GameTests.WinTheLevel();
        var win = GameTests.Popups + "WINDOW Win Group 2/";
        Assert.Equal("Level 1", GameTests.Text(win + "TitleWin"));
        // The win window and the board show the pieces' scores, where a piece hit twice keeps the
        // larger: less than the game's own total, which counts every hit.
        var score = GameTests.Text(win + "CurScore");
        Assert.Contains("score " + score + ",", Game.Execute("board"));
        Assert.True(GameTests.Gc.CurrentScore > int.Parse(score));
        // On a first win the high score equals the current score.
        Assert.Equal(GameTests.Text(win + "CurScore"), GameTests.Text(win + "HighScore"));
        // Winning level 1 raises LevelMaxReached to 2, which opens the next level.
        Assert.Equal(2, PlayerPrefs.GetInt("LevelMaxReached"));
        Assert.True(PlayerPrefs.GetInt("LevelStars_1") >= 1);
        // A window that was never opened sits off the screen: its buttons take no tap.
        Assert.StartsWith("nothing to tap", Game.Execute("click " + GameTests.Popups + "WINDOW EndTurns Group 2/ButtonBonus/ButtonBuy"));

        // ButtonNext returns to the map with LevelSelectToLoad already moved on to level 2.
        Game.Execute("click " + win + "ButtonNext");

        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelSelectToLoad"));
        // Level 1's first star sprite now reads STAR_ON, matching the at least one star stored
        // above.
        Assert.Equal("STAR_ON", Game.Find(Icon(1) + "StarOn0").GetComponent<UISprite>().spriteName);
        Assert.Equal("2", GameTests.Text(Icon(2) + "NumberLabel"));
        Assert.False(Shown(Icon(3) + "NumberLabel"));
        // The chapter's sticker sits at StickerPositions[1], the 0-based slot of the newly reached
        // level 2.
        var chapter = Loader.Chapters[0];
        Assert.Equal(chapter.StickerPositions[1].position, chapter.StickerObject.transform.position);
        // A won level costs no life, so the count is still 5.
        Assert.Equal("5", GameTests.Text(Map + "Hearts/CountHeals"));

        // Leaving a started level keeps the life spent on it, which comes back with time.
        Game.Execute("click " + Icon(2));
        Game.Execute("click " + Select + "ButtonPlay");
        Game.Execute("click " + GameTests.Play);
        // The HUD exit button opens the ExitFromLevel popup, and its own exit button confirms and
        // loads the menu.
        Game.Execute("click UI Root/WINDOW MainGameView Group 1/ButtonExit");
        Game.Execute("click " + GameTests.Popups + "WINDOW ExitFromLevel Group 2/ButtonExit");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("4", GameTests.Text(Map + "Hearts/CountHeals"));
        // The refill countdown starts just under ten minutes, so right after leaving the label
        // reads 09: followed by seconds.
        Assert.StartsWith("09:", GameTests.Text(Map + "Hearts/HpTimer/HpTamerLabel"));
        // Waiting one full TimeLifeReturn brings the life back to 5 and removes the timer.
        Game.Execute("wait " + GemVisualConfig.TimeLifeReturn);
        Assert.Equal("5", GameTests.Text(Map + "Hearts/CountHeals"));
        Assert.False(Shown(Map + "Hearts/HpTimer"));
    }

    [Fact]
    public void UnlimitedLivesShowTheirTimeLeftInsteadOfACount()
    {
        // Unlimited lives end 300 seconds from now, so the label reads 05:00 at first or 04:ss
        // once a second has passed; the regex accepts both.
        TestSetup.StartMenu(("HpUnlimEnd", (int)TormenexStatic.GetCurTime() + 300));
        Assert.True(Shown(Map + "Hearts/InfinityOn"));
        Assert.False(Shown(Map + "Hearts/CountHeals"));
        Assert.Matches("^0[45]:[0-5][0-9]$", GameTests.Text(Map + "Hearts/HpTimer/HpTamerLabel"));
    }

    [Fact]
    public void TheMapShowsTheCurrentLevelAndLeadsToTheChapterWindows()
    {
        // With 12 reached and 12 to load, the map should open on chapter 0 centred on level 12.
        TestSetup.StartMenu(("LevelMaxReached", 12), ("LevelSelectToLoad", 12));

        Assert.Equal(0, Loader.CurChap);
        // The centring component's centred object carries the LevelIcon of level 12.
        Assert.Equal(12, Loader.ChaptersCenterChild.centeredObject.GetComponent<LevelIcon>().LevelNumber);
        Assert.Equal("12", GameTests.Text(Icon(12) + "NumberLabel"));
        Assert.False(Shown(Icon(13) + "NumberLabel"));

        // The chapter's star button opens the stars window, and its Play Now opens level select
        // for the level to load.
        Game.Execute("click " + Map + "Map/ChaptersGrid/Chapter0/ButtonStars");
        Assert.True(GameTests.IsOpen(WindowNames.StarsWindow));
        Game.Execute("click UI Root/Popups/WINDOW StarsWindow Group 2/ButtonPlayNow");
        Assert.True(GameTests.IsOpen(WindowNames.LevelSelect));
        Assert.Equal("Level 12", GameTests.Text(Select + "LevelNumberLabel"));

        // Chapter99's coming-soon button opens the locked-chapter window with its NotMayTravel
        // child.
        Game.Execute("click " + Map + "Map/ChaptersGrid/Chapter99/ButtonComingSoon");
        Assert.True(GameTests.IsOpen(WindowNames.LockChapterSoon));
        Assert.True(Shown("UI Root/Popups/WINDOW LockChapterSoon Group 2/NotMayTravel"));
    }

    [Fact]
    public void TheMapsPlayOpensTheLevelToLoadOrWithNoLivesTheNeedHeartsWindow()
    {
        // LevelSelectToLoad 2 is below LevelMaxReached 5, so the map's Play opens the stored level
        // 2, not the highest one.
        TestSetup.StartMenu(("LevelMaxReached", 5), ("LevelSelectToLoad", 2));
        Game.Execute("click " + Map + "ButtonPlay");
        Assert.True(GameTests.IsOpen(WindowNames.LevelSelect));
        Assert.Equal("Level 2", GameTests.Text(Select + "LevelNumberLabel"));

        // With no lives, the map's Play button opens NeedHears, just as tapping a level does.
        TestSetup.StartMenu(("HpCount", 0));
        Game.Execute("click " + Map + "ButtonPlay");
        Assert.True(GameTests.IsOpen(WindowNames.NeedHears));
        Assert.False(GameTests.IsOpen(WindowNames.LevelSelect));
    }

    [Fact]
    public void TheAdsBoosterFollowsTheAbGroups()
    {
        // Test 14's group 3: after two losses in a row the next ad waits two minutes.
        TestSetup.StartMenu(("ABT_13", 0), ("ABT_14", 3), ("Ab14LastDefeats", 2), ("Ab14LastSeeAds", (int)TormenexStatic.GetCurTime()));
        Game.Execute("click " + Icon(1));
        Game.Execute("click " + Select + "AdsBuster");
        // Reads the mm:ss cooldown label back as seconds; for example, 01:58 gives 118.
        int left() => (int)System.TimeSpan.ParseExact(GameTests.Text(Select + "AdsTimer/TimerForAds"), @"mm\:ss", null).TotalSeconds;
        int first = left();
        // The last ad was seen just now, so the two-minute cooldown, less the time startup and two
        // taps took, lies between 90 and 118 seconds.
        Assert.InRange(first, 90, 118);
        Assert.False(Shown(Select + "NoAdsBusterView/Sprite"));
        Game.Execute("wait 30");
        // Waiting 30 seconds shortens the countdown by 30 to 36 seconds, which allows for
        // whole-second rounding and frame time.
        Assert.InRange(first - left(), 30, 36);
        // A tap in the cooldown's last second ends it.
        PlayerPrefs.SetInt("Ab14LastSeeAds", (int)TormenexStatic.GetCurTime() - 119);
        Game.Execute("click " + Select + "AdsBuster");
        Assert.False(Shown(Select + "AdsTimer"));

        // Test 13's group 2 keeps the booster locked below level 22.
        TestSetup.StartMenu(("ABT_13", 2), ("LevelMaxReached", 20));
        Game.Execute("click " + Icon(1));
        Game.Execute("click " + Select + "AdsBuster");
        // The lock sprite under AdsBuster shows the booster still locked at LevelMaxReached 20.
        Assert.True(Shown(Select + "AdsBuster/BonusBgLock/Sprite"));
    }

    [Fact]
    public void StoredLevelIdsAreRemappedByTheUpdateString()
    {
        // The shared config object is changed in place, so the finally block puts the original
        // UpdateString back for the tests that follow.
        var config = ConfigManager.GetConfig();
        var update = config.UpdateString;
        // A JSON map from stored level ids to new ones: 1 becomes 2 and 2 becomes 3.
        config.UpdateString = "{\"1\": 2, \"2\": 3}";
        try
        {
            // The stored values use the old ids: max level 2, and level 1 with 3 stars and score
            // 900. Starting the menu applies the remap.
            TestSetup.StartMenu(("LevelMaxReached", 2), ("LevelStars_1", 3), ("LevelHightScore_1", 900));

            // Trace: max 2 maps to 3, and level 1's stars and high score move to the _2 keys.
            Assert.Equal(3, PlayerPrefs.GetInt("LevelMaxReached"));
            Assert.Equal(3, PlayerPrefs.GetInt("LevelStars_2"));
            Assert.Equal(900, PlayerPrefs.GetInt("LevelHightScore_2"));
            // Level 2's icon now shows StarOn2, its third star counted from 0.
            Assert.True(Shown(Icon(2) + "StarOn2"));
            Assert.Equal("3", GameTests.Text(Icon(3) + "NumberLabel"));
        }
        finally
        {
            config.UpdateString = update;
        }
    }
}
