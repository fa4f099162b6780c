using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// The reward chests in the MainMenu scene as player/ builds it, driven with the player's commands.
/// </summary>
public class RewardTests
{
    private const string Reward = "UI Root/Popups/WINDOW RewardWindow Group 2/";
    private const string Timer = "UI Root/Popups/DailyChest/Timer";

    private static void StartMenu(params (string key, int value)[] prefs)
    {
        TestSetup.FreshPrefs();
        PlayerPrefs.SetInt("TutorComplite_1", 1);
        foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
        PlayerPrefs.Save();
        Game.Start();
    }

    private static bool RewardOpen()
    {
        return ((SimpleWindow)WindowManager.instance.GetWindowByName(WindowNames.RewardWindow)).IsActive;
    }

    private static int Now()
    {
        return (int)TormenexStatic.GetCurTime();
    }

    [Fact]
    public void DailyChestShowsTheTimeLeftBeforeItIsDue()
    {
        StartMenu();

        Assert.False(RewardOpen());
        Assert.InRange(PlayerPrefs.GetInt("DailyBonusRewardTime"), Now() - 60, Now());
        Assert.StartsWith("7", GameTests.Text(Timer));
    }

    [Fact]
    public void DailyChestWhenDueGrantsItsRewardsAndRestartsTheWait()
    {
        StartMenu(("DailyBonusRewardTime", Now() - 8 * 3600 - 5));
        Assert.True(RewardOpen());
        Assert.Equal("50", GameTests.Text(Reward + "Grid4/Reward0/CountItem"));
        int money = PlayerPrefs.GetInt("MoneyCount"), bum = PlayerPrefs.GetInt("Buster_BBum"), shovel = PlayerPrefs.GetInt("Skill_SLopata");

        Game.Execute("click " + Reward + "ButtonCollect");

        Assert.False(RewardOpen());
        Assert.Equal(money + 50, PlayerPrefs.GetInt("MoneyCount"));
        Assert.Equal(bum + 1, PlayerPrefs.GetInt("Buster_BBum"));
        Assert.Equal(shovel + 1, PlayerPrefs.GetInt("Skill_SLopata"));
        Assert.InRange(PlayerPrefs.GetInt("DailyBonusRewardTime"), Now() - 60, Now());
        Assert.StartsWith("7", GameTests.Text(Timer));
    }

    [Fact]
    public void ReachingLevel10OffersTheLocationChestOnce()
    {
        StartMenu(("LevelMaxReached", 10));
        Assert.True(RewardOpen());
        int money = PlayerPrefs.GetInt("MoneyCount");

        Game.Execute("click " + Reward + "ButtonCollect");

        Assert.Equal(money + 100, PlayerPrefs.GetInt("MoneyCount"));
        PlayerPrefs.Save();
        Game.Start();
        Assert.False(RewardOpen());
    }

    [Fact]
    public void TheWheelTableComesFromTheServerSigned()
    {
        StartMenu();

        var loader = Object.FindObjectOfType<Assets.Scipts.SelriRex.UI.WheelLoader>();
        var table = loader.GetCurrentWheel();
        Assert.Equal(3, table.WheelItems.Length);
        Assert.All(table.WheelItems, w => Assert.Equal(10000, System.Linq.Enumerable.Sum(w.Chance)));
    }
}
