/*
 * Starts the MainMenu scene with chosen prefs through TestSetup.StartMenu and checks the reward
 * windows it opens and the prefs that collecting writes. Each test seeds times, progress or
 * counts, clicks by hierarchy path with the player's commands, then reads labels and PlayerPrefs.
 * Several save prefs and call Game.Start again to show a reward is not offered twice or a reset
 * holds. Times come from Now in seconds, and stamps are checked against Now() - 60 to Now() to
 * allow a minute of test time.
 */
using Assets.Scripts.Match3;
using FlurrySDK;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// The reward chests in the MainMenu scene as player/ builds it, driven with the player's commands.
/// </summary>
public class RewardTests
{
    /// <summary>
    /// Root of the reward window, and the DailyChest timer label whose text shows the time left.
    /// </summary>
    private const string Reward = "UI Root/Popups/WINDOW RewardWindow Group 2/";
    private const string Timer = "UI Root/Popups/DailyChest/Timer";

    private static bool RewardOpen()
    {
        // Reads IsActive through the window manager; the cast throws if the window is not a
        // SimpleWindow.
        return ((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.RewardWindow)).IsActive;
    }

    private static int Now()
    {
        // Game time cut to int seconds, the scale the hour and day offsets below assume.
        return (int)TormenexStatic.GetCurTime();
    }

    [Fact]
    public void DailyChestShowsTheTimeLeftBeforeItIsDue()
    {
        TestSetup.StartMenu();

        Assert.False(RewardOpen());
        // With no stored time, the chest's time is stamped at start.
        Assert.InRange(PlayerPrefs.GetInt("DailyBonusRewardTime"), Now() - 60, Now());
        // A timer that has just started shows a leading 7.
        Assert.StartsWith("7", GameTests.Text(Timer));
    }

    [Fact]
    public void DailyChestWhenDueGrantsItsRewardsAndRestartsTheWait()
    {
        // A stamp eight hours and five seconds old counts as due, so the reward window opens at
        // start.
        TestSetup.StartMenu(("DailyBonusRewardTime", Now() - 8 * 3600 - 5));
        Assert.True(RewardOpen());
        Assert.Equal("50", GameTests.Text(Reward + "Grid4/Reward0/CountItem"));
        // Counts read before collecting, so each reward is checked as a difference.
        int money = PlayerPrefs.GetInt("MoneyCount"), bum = PlayerPrefs.GetInt("Buster_BBum"), shovel = PlayerPrefs.GetInt("Skill_SLopata");

        Game.Execute("click " + Reward + "ButtonCollect");

        Assert.False(RewardOpen());
        // The chest gives 50 coins, one BBum and one SLopata.
        Assert.Equal(money + 50, PlayerPrefs.GetInt("MoneyCount"));
        Assert.Equal(bum + 1, PlayerPrefs.GetInt("Buster_BBum"));
        Assert.Equal(shovel + 1, PlayerPrefs.GetInt("Skill_SLopata"));
        // Collecting restarts the wait: the stamp is now again and the timer shows 7 once more.
        Assert.InRange(PlayerPrefs.GetInt("DailyBonusRewardTime"), Now() - 60, Now());
        Assert.StartsWith("7", GameTests.Text(Timer));
    }

    [Fact]
    public void ReachingLevel10OffersTheLocationChestOnce()
    {
        // Reaching level 10 opens the location chest at start.
        TestSetup.StartMenu(("LevelMaxReached", 10));
        Assert.True(RewardOpen());
        int money = PlayerPrefs.GetInt("MoneyCount");

        Game.Execute("click " + Reward + "ButtonCollect");

        // The chest gives 100 coins.
        Assert.Equal(money + 100, PlayerPrefs.GetInt("MoneyCount"));
        PlayerPrefs.Save();
        Game.Start();
        // After a save and restart the chest stays closed.
        Assert.False(RewardOpen());
    }

    [Fact]
    public void TheMapCountsTheStoredWheelTurnsFromTheStart()
    {
        TestSetup.StartMenu(("WheelOfFortune_Turns_1", 1), ("WheelOfFortune_Turns_3", 1));
        // One turn each under wheels 1 and 3 gives the map a count of 2.
        Assert.Equal("2", GameTests.Text("UI Root/WINDOW ChapterSelect Group 0/WheelTurnsCount"));
    }

    [Fact]
    public void DaysAwayGiveAFreeStoneTurnAndASpinGrantsItsSlotThenCostsCoins()
    {
        // Back after an hour, on the fourth day of a run by the server's time: a stone wheel's turn.
        TestSetup.StartMenu(("LastServTime", Now() - 3600), ("DaysInRowStartTime", Now() - 4 * 86400));
        var table = Object.FindObjectOfType<Assets.Scipts.SelriRex.UI.WheelLoader>().GetCurrentWheel();
        // The Chance values of every item in the current wheel must sum to 10000.
        Assert.All(table.WheelItems, w => Assert.Equal(10000, System.Linq.Enumerable.Sum(w.Chance)));
        const string Offline = "UI Root/Popups/WINDOW Offline Group 2/", Wheels = "UI Root/WINDOW ChapterSelect Group 0/";
        Assert.True(GameTests.IsOpen(WindowNames.Offline));
        // The Offline window offers one stone wheel turn.
        Assert.Equal("1", GameTests.Text(Offline + "StoneOnly/Count"));
        Assert.Equal("You got free turns of the wheel", GameTests.Text(Offline + "AvailableTurns"));
        Game.Execute("click " + Offline + "ButtonCollect");
        // Collecting moves that turn onto the map's count.
        Assert.Equal("1", GameTests.Text(Wheels + "WheelTurnsCount"));
        int money = PlayerPrefs.GetInt("MoneyCount"), hp = PlayerPrefs.GetInt("HpCount"), multi = PlayerPrefs.GetInt("Buster_BMulticolor"), wand = PlayerPrefs.GetInt("Skill_SMagicWand");

        Game.Execute("click " + Wheels + "WheelObject/Stone");

        // The slot drawn is read from the last WheelReward event, so the checks accept any slot: 0
        // gives 50 coins, 1 one BMulticolor, 2 two HP, 3 one SMagicWand, and any other slot
        // changes none of these.
        var slot = int.Parse(Flurry.Events.FindLast(e => e.Key == "WheelReward").Value["slot"]);
        Assert.Equal(slot == 0 ? money + 50 : money, PlayerPrefs.GetInt("MoneyCount"));
        Assert.Equal(slot == 2 ? hp + 2 : hp, PlayerPrefs.GetInt("HpCount"));
        Assert.Equal(slot == 1 ? multi + 1 : multi, PlayerPrefs.GetInt("Buster_BMulticolor"));
        Assert.Equal(slot == 3 ? wand + 1 : wand, PlayerPrefs.GetInt("Skill_SMagicWand"));
        // The stored turn under key 2 is spent and back to zero.
        Assert.Equal(0, PlayerPrefs.GetInt("WheelOfFortune_Turns_2"));
        // No turn left: a paid one, for the wheel's price in coins.
        CurrencyController.Instance.Money = 100;
        Game.Execute("click " + Wheels + "WheelObject/Stone");
        slot = int.Parse(Flurry.Events.FindLast(e => e.Key == "WheelReward").Value["slot"]);
        // Example: slot 0 leaves 100 - 19 + 50 = 131 coins; any other slot leaves 81.
        Assert.Equal(100 - 19 + (slot == 0 ? 50 : 0), PlayerPrefs.GetInt("MoneyCount"));

        // Back after two days away, in a run begun two days ago: the run starts again.
        PlayerPrefs.SetInt("LastServTime", Now() - 2 * 86400);
        PlayerPrefs.SetInt("DaysInRowStartTime", Now() - 2 * 86400);
        PlayerPrefs.Save();
        Game.Start();
        // After the restart the run's start is stamped at the current time.
        Assert.InRange(PlayerPrefs.GetInt("DaysInRowStartTime"), Now() - 60, Now());
    }

    [Fact]
    public void TreasureKeysOpenTheNextChestOfTheChapter()
    {
        TestSetup.StartMenu(("Tkeys", 5));
        Game.Execute("click UI Root/Popups/ButtonTreasure");
        const string T = "UI Root/Popups/WINDOW SearchTreasure Group 2/";
        // Five keys of the 15 shown are held, and the play button stays hidden until the chest is
        // opened.
        Assert.Equal("5/15", GameTests.Text(T + "KeyCount"));
        Assert.Null(Game.Find(T + "ButtonPlay"));
        int money = PlayerPrefs.GetInt("MoneyCount"), bum = PlayerPrefs.GetInt("Buster_BBum");

        Game.Execute("click " + T + "ButtonOpenChest");
        // The chest's first reward shows 50.
        Assert.Equal("50", GameTests.Text(T + "CollectRewardPopUp/RewardAreaGridBig/Reward0/CountItem"));
        Game.Execute("click " + T + "CollectRewardPopUp/ButtonCollect");

        Assert.Equal(money + 50, PlayerPrefs.GetInt("MoneyCount"));
        Assert.Equal(bum + 1, PlayerPrefs.GetInt("Buster_BBum"));
        // Opening stores 1 under TPRecive, and the play button takes the open-chest button's
        // place.
        Assert.Equal(1, PlayerPrefs.GetInt("TPRecive"));
        Assert.NotNull(Game.Find(T + "ButtonPlay"));
        Assert.Null(Game.Find(T + "ButtonOpenChest"));
    }

    [Fact]
    public void TreasureSearchPlaysTheNextTreasureLevelAndAWinBringsAKey()
    {
        TestSetup.StartMenu(("Tkeys", 14), ("TPRecive", 2));
        // Keeps the saved seed, as StartLevel does, so the level plays the same boards.
        ConfigManager.GetConfig().GenerateNewSeedOnLoad = false;
        Game.Execute("click UI Root/Popups/ButtonTreasure");
        Game.Execute("click UI Root/Popups/WINDOW SearchTreasure Group 2/ButtonPlay");
        Assert.Equal("Treasure level 15", GameTests.Text("UI Root/Popups/WINDOW LevelSelect Group 2/LevelNumberLabel"));
        Game.Execute("click UI Root/Popups/WINDOW LevelSelect Group 2/ButtonPlay");

        // The loader's level number for this treasure level must be 15015.
        Assert.Equal(15015, (int)GameLoader.Instance.Level);
        Game.Execute("click " + GameTests.Play);
        // Its goals are taken as met, so the first move wins it.
        foreach (var goal in GameTests.Gc.FirstRecipe) goal.CountItem = 0;
        GameTests.WinTheLevel();
        Assert.Equal("Treasure level complete", GameTests.Text(GameTests.Popups + "WINDOW Win Group 2/TitleWin"));
        // The win adds one key: 14 becomes 15.
        Assert.Equal(15, PlayerPrefs.GetInt("Tkeys"));
    }

    [Fact]
    public void TheProfileOpensOnceAndSavesTheAvatarAndNickname()
    {
        TestSetup.StartMenu(("LevelMaxViewed", 2));
        const string P = "UI Root/Popups/WINDOW ProfileWindow Group 2/";
        Assert.True(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.ProfileWindow)).IsActive);
        // The profile opens at start on its first avatar, with no left arrow.
        Assert.Null(Game.Find(P + "LeftArrow"));

        Game.Execute("click " + P + "RightArrow");
        Game.Execute("type " + P + "Name Bob");
        Game.Execute("click " + P + "ButtonSave");

        Assert.False(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.ProfileWindow)).IsActive);
        // One step right selects klubnika, stored by its enum value, and the name Bob is saved.
        Assert.Equal((int)StickerType.klubnika, PlayerPrefs.GetInt("CurrentChoosedStickerinProfile"));
        Assert.Equal("Bob", PlayerPrefs.GetString("UserNameForTop"));
        // The map shows the chosen sticker in chapter 0.
        Assert.NotNull(Game.Find("UI Root/WINDOW ChapterSelect Group 0/Map/ChaptersGrid/Chapter0/StickerObject/StickerSprite/Sticker_klubnika(Clone)"));
        // An emptied nickname is refused: the saved one comes back.
        WindowManager.instance.OpenWindow("ProfileWindow");
        Game.Execute("type " + P + "Name ");
        // Typing an empty name puts the saved name back in the field.
        Assert.Equal("Bob", GameTests.Text(P + "Name"));
        Game.Execute("click " + P + "ButtonSave");
        Assert.Equal("Bob", PlayerPrefs.GetString("UserNameForTop"));
        PlayerPrefs.Save();
        Game.Start();
        // After a save and restart the profile does not open again.
        Assert.False(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.ProfileWindow)).IsActive);
    }

    [Fact]
    public void TheStickerCollectionShowsWhatIsUnlockedAndEachStickersRewards()
    {
        TestSetup.StartMenu(("LevelMaxReached", 6));
        const string S = "UI Root/Popups/WINDOW StickersCollection Group 2/";

        Game.Execute("click UI Root/Popups/ButtonStickers");
        // At level 6 one sticker of three is unlocked, shown first with no left arrow.
        Assert.Equal("Stickers 1/3", GameTests.Text(S + "StikersUnlockCountLabel"));
        Assert.Equal("kartoshka", Game.Find(S + "StickerIcon").GetComponent<UISprite>().spriteName);
        Assert.Null(Game.Find(S + "LeftArrow"));
        Assert.Equal("50", GameTests.Text(S + "RewardGrid/Reward0/CountItem"));

        Game.Execute("click " + S + "RightArrow");
        Assert.Equal("klubnika", Game.Find(S + "StickerIcon").GetComponent<UISprite>().spriteName);
        // The next sticker, klubnika, is still locked: its text, rewards and grey icon show, and
        // its grid entry carries a Disable marker.
        Assert.Equal("Found past level 10.", GameTests.Text(S + "StickerDescriptionLabel"));
        Assert.Equal("Pancakes", GameTests.Text(S + "RewardGrid/Reward1/RewardDesc"));
        Assert.Equal(Color.gray, Game.Find(S + "StickerIcon/Sticker_klubnika(Clone)").GetComponent<UISprite>().color);
        Assert.NotNull(Game.Find(S + "StickersViewGrid/klubnika/Disable"));

        Game.Execute("click " + S + "ButtonClose");
        // Closing deactivates the collection window.
        Assert.False(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.StickersCollection)).IsActive);
    }

    [Fact]
    public void AChaptersStickerPastItsLevelIsOfferedCollectedAndRewardedThenTheNextComes()
    {
        TestSetup.StartMenu(("LevelMaxReached", 11));
        const string P = "UI Root/Popups/WINDOW StickerPopUpWindow Group 2/";
        // Past level 11 the chapter's sticker popup opens at start, offering klubnika.
        Assert.True(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.StickerPopUpWindow)).IsActive);
        Assert.NotNull(Game.Find(P + "Icon/Sticker_klubnika(Clone)"));
        Assert.Equal("Strawberry", GameTests.Text(P + "StickerName"));
        int money = PlayerPrefs.GetInt("MoneyCount");

        // Collecting opens the collection, which is closed, and then the sticker's reward window
        // is collected.
        Game.Execute("click " + P + "ButtonCollect");
        Game.Execute("click UI Root/Popups/WINDOW StickersCollection Group 2/ButtonClose");
        Game.Execute("click " + Reward + "ButtonCollect");

        Assert.Equal(1, PlayerPrefs.GetInt("StickerCollected_klubnika"));
        Assert.Equal(money + 50, PlayerPrefs.GetInt("MoneyCount"));
        // The collected sticker is gone from chapter 0 on the map.
        Assert.Null(Game.Find("UI Root/WINDOW ChapterSelect Group 0/Map/ChaptersGrid/Chapter0/Sticker_klubnika/StickerOnChap"));
        PlayerPrefs.Save();
        Game.Start();
        // After a save and restart the next sticker, kartoshka, is offered.
        Assert.NotNull(Game.Find(P + "Icon/Sticker_kartoshka(Clone)"));
    }

    [Fact]
    public void AMetaGameTaskUnlockedByALevelComesAsMailAndCollectingCompletesIt()
    {
        TestSetup.StartMenu(("LevelMaxReached", 15));
        const string M = "UI Root/Popups/WINDOW MailBox Group 2/HasRequests/WrapContent/Mail0/";
        Assert.True(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.MetaGameWindow)).IsActive);
        // Level 15 opens the task window and puts one mail on the map's counter.
        Assert.Equal("1", GameTests.Text("UI Root/WINDOW ChapterSelect Group 0/Mail/Mails"));

        Assert.Equal("Chapter 1 is done: a task waits in your mail.", GameTests.Text("UI Root/Popups/WINDOW MetaGameWindow Group 2/TaskNotifyDescriptionLabel"));
        Game.Execute("click UI Root/Popups/WINDOW MetaGameWindow Group 2/ButtonClose");
        Assert.Equal("Chapter 1 is done: a task waits in your mail.", GameTests.Text(M + "Description"));
        Game.Execute("click " + M + "ButtonCollect");
        // The completion and the empty mailbox are checked only after four seconds of waiting.
        Game.Execute("wait 4");

        Assert.Equal(1, PlayerPrefs.GetInt("MetaGameCompletePrefix_1"));
        Assert.Null(Game.Find(M));
        Assert.Equal("0", GameTests.Text("UI Root/WINDOW ChapterSelect Group 0/Mail/Mails"));
        PlayerPrefs.Save();
        Game.Start();
        Assert.False(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.MetaGameWindow)).IsActive);
        // After a restart the task window stays shut and the mailbox holds no tasks, yet the Mail
        // button still opens it.
        Assert.Empty(((UIWindowMailBox)WindowManager.instance.GetWindowByName(WindowNames.MailBox))._curGames);
        Game.Execute("click UI Root/WINDOW ChapterSelect Group 0/Mail");
        Assert.True(GameTests.IsOpen(WindowNames.MailBox));
    }

    [Fact]
    public void TheGeolocationBonusGrantsItsBundleAndCloses()
    {
        TestSetup.StartMenu();
        // Opened directly, and settled before counts are read.
        WindowManager.instance.OpenWindow(WindowNames.GeolocationBonus);
        Game.Settle();
        int hp = CurrencyController.Instance.Hp, shovel = PlayerPrefs.GetInt("Skill_SLopata"), blini = PlayerPrefs.GetInt("Buster_BBlini");

        Game.Execute("click UI Root/Popups/WINDOW GeolocationBonus Group 2/ButtonGetBonuses");

        Assert.False(((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.GeolocationBonus)).IsActive);
        // The bundle is 15 HP, five SLopata and three BBlini.
        Assert.Equal(hp + 15, (int)CurrencyController.Instance.Hp);
        Assert.Equal(shovel + 5, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.Equal(blini + 3, PlayerPrefs.GetInt("Buster_BBlini"));
    }
}
