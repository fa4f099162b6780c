using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.Match3;
using Facebook.Unity;
using GameServerStandIn;
using Player;
using SelriRex;
using UnityEngine;
using Xunit;

/// <summary>
/// The social side through the MainMenu scene as player/ builds it, over the sign-in and server stand-ins:
/// registration, Facebook login, the friends window, lives asked and sent between two users, and the level tops.
/// </summary>
public class SocialTests
{
    private const string Popups = "UI Root/Popups/";
    private const string Login = Popups + "WINDOW FbLogin Group 3/";
    private static readonly System.Random Ids = new System.Random();

    /// <summary>A first start of the game, with no Facebook account on the device.</summary>
    private static GameServer StartMenu(int hp = 5)
    {
        FacebookStandIn.Reset();
        TestSetup.StartMenu(("HpCount", hp));
        return GameServer.Start(ConfigManager.GetConfig().UrlForCheckConf);
    }

    /// <summary>Frames while the server answers, until the condition holds (at most 10 s of real time).</summary>
    private static void Until(Func<bool> condition)
    {
        var clock = Stopwatch.StartNew();
        while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            Game.Wait(0.1f);
            Thread.Sleep(5);
        }
        Assert.True(condition(), "the server's answer came");
    }

    private static string Token()
    {
        return PlayerPrefs.GetString(SK.ServerSocialKey);
    }

    /// <summary>A Facebook id no other test uses, as the Graph API gives them (digits).</summary>
    private static string NewFbId()
    {
        lock (Ids) return "10" + Ids.Next(10000000, 99999999);
    }

    /// <summary>Another player, on another device: registered with the token and linked to the Facebook id.</summary>
    private static string OtherPlayer(GameServer server, string fbId)
    {
        var token = SocialServer.GenerateKey();
        SocialServer.Instance.RegisterOnServer(token, SocialTypes.Fb, fbId);
        Until(() => server.UserByToken(token) != null);
        return token;
    }

    [Fact]
    public void TheFirstStartRegistersTheDeviceOnTheSocialServer()
    {
        var server = StartMenu();

        Until(() => !string.IsNullOrEmpty(Token()));
        var user = server.UserByToken(Token());
        Assert.NotNull(user);
        Assert.Empty(user.SocialIds);
    }

    [Fact]
    public void FacebookLoginIsCancelledWithoutAnAccountAndLinksTheAccountWithOne()
    {
        var server = StartMenu();
        Until(() => !string.IsNullOrEmpty(Token()));

        Game.Execute("click UI Root/ButtonFbLogin");
        Assert.NotNull(Game.Find(Login + "LoginFalse"));
        Assert.Null(Game.Find(Login + "LoginTrue"));
        Game.Execute("click " + Login + "ButtonClose");

        string me = NewFbId(), friend = NewFbId();
        FacebookStandIn.LogInAs(me, "Ann Lee", friend + ":Bob Ray");
        Game.Execute("click UI Root/ButtonFbLogin");
        Assert.NotNull(Game.Find(Login + "LoginTrue"));
        Assert.Null(Game.Find(Login + "LoginFalse"));
        Assert.Equal("Ann", FbController.Instance.GetShotUserName());

        var user = server.UserByToken(Token());
        Until(() => user.SocialIds.ContainsKey((int)SocialTypes.Fb) && user.Friends.ContainsKey((int)SocialTypes.Fb));
        Assert.Equal(me, user.SocialIds[(int)SocialTypes.Fb]);
        Assert.Equal(new[] { friend }, user.Friends[(int)SocialTypes.Fb]);

        // The first login's bonus is paid once; the toggle shows the logout button until it is pressed.
        const string First = Popups + "WINDOW FirstSocialLogin Group 3/";
        int money = PlayerPrefs.GetInt("MoneyCount");
        for (int i = 0; i < 2; i++)
        {
            Game.Execute("click " + Login + "LoginTrue/ButtonOk");
            Game.Execute("click " + First + "ButtonClose");
        }
        Assert.Equal(money + 30, PlayerPrefs.GetInt("MoneyCount"));
        Game.Execute("click UI Root/FbToggle/ObjectOnLogIn/ButtonFbLogout");
        Assert.False(FB.IsLoggedIn);
        Assert.Null(Game.Find("UI Root/FbToggle/ObjectOnLogIn"));
        Assert.NotNull(Game.Find("UI Root/FbToggle/ObjectOnLogOff"));
    }

    private const string Friends = Popups + "WINDOW AskFriends Group 2/";
    private const string Mail = Popups + "WINDOW MailBox Group 2/";

    /// <summary>Another device: this one's prefs kept, the game started anew with fresh prefs.</summary>
    private static (string prefs, string data) OtherDevice()
    {
        PlayerPrefs.Save();
        var device = (Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"), Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA"));
        TestSetup.StartMenu();
        return device;
    }

    /// <summary>A later start of the game on the device, with what its prefs kept.</summary>
    private static void Restart((string prefs, string data) device)
    {
        PlayerPrefs.Save();
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", device.prefs);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA", device.data);
        Game.Start();
    }

    private static int Calls(GameServer server, string type)
    {
        lock (server.SocialUsers) return server.SocialCalls.Count(c => c == type);
    }

    [Fact]
    public void LoggedInTheNeedHeartsWindowAsksTheFriendsWhoPlayAndTheTogglesShowTheLogin()
    {
        StartMenu(hp: 0);
        Until(() => !string.IsNullOrEmpty(Token()));
        const string Hearts = Popups + "WINDOW NeedHears Group 2/";
        const string Icon = "UI Root/WINDOW ChapterSelect Group 0/Map/ChaptersGrid/Chapter0/Path/LevelPos0/LevelIcon(Clone)";
        Assert.NotNull(Game.Find("UI Root/SocialToggle/ObjectOnLogOff"));
        Game.Execute("click " + Icon);
        Assert.Null(Game.Find(Hearts + "IsLogin"));

        FacebookStandIn.LogInAs(NewFbId(), "Ann Lee", NewFbId() + ":Bob Ray");
        Game.Execute("click " + Hearts + "IsNotLogin/ButtonFbLogin");
        // The login opens the friends window at once.
        Assert.Equal("Bob Ray", GameTests.Text(Friends + "IsLogin/Friends/Row0/Friend0/FriendName"));
        Game.Execute("click " + Login + "ButtonClose");
        Assert.NotNull(Game.Find("UI Root/SocialToggle/ObjectOnLogIn"));
        Assert.Null(Game.Find("UI Root/SocialToggle/ObjectOnLogOff"));
        Game.Execute("click " + Hearts + "ButtonClose");
        Game.Execute("click " + Icon);
        Game.Execute("click " + Hearts + "IsLogin/ButtonAskFriends");
        Assert.Equal("Bob Ray", GameTests.Text(Friends + "IsLogin/Friends/Row0/Friend0/FriendName"));
        Assert.Null(Game.Find(Friends + "IsLogin/Friends/Row0/Friend1"));
        Assert.Null(Game.Find(Friends + "NotLogin"));

        // Invites go through Facebook's request dialog, to the friends who do not play yet.
        string invited = NewFbId();
        FacebookStandIn.SetInvitableFriends(invited + ":Cid Moe");
        Game.Execute("click " + Friends + "ButtonInvite");
        var sent = FacebookStandIn.SentRequests.Last();
        Assert.Equal("Invite", sent.Data);
        Assert.Equal(new[] { invited }, sent.To);
    }

    [Fact]
    public void ALifeAskedInTheFriendsWindowIsSentFromTheFriendsMailboxAndCollectedInOurs()
    {
        var server = StartMenu(hp: 3);
        Until(() => !string.IsNullOrEmpty(Token()));
        string me = NewFbId(), friend = NewFbId();
        FacebookStandIn.LogInAs(me, "Ann Lee", friend + ":Bob Ray");
        Game.Execute("click UI Root/ButtonFbLogin");
        Game.Execute("click " + Login + "ButtonClose");
        Game.Execute("click UI Root/ButtonFriends");
        Game.Execute("click " + Friends + "IsLogin/Friends/Row0/Friend0");
        Game.Execute("click " + Friends + "IsLogin/ButtonSend");
        var myId = server.UserByToken(Token()).Id;
        Until(() => server.SocialRequests.Any(r => r.FromUser == myId && r.ToSocialId == friend));
        Assert.Null(Game.Find(Friends + "IsLogin/Friends/Row0/Friend0"));

        // The friend, on his device, finds the request in his mailbox and sends the life.
        var mine = OtherDevice();
        Until(() => !string.IsNullOrEmpty(Token()));
        FacebookStandIn.LogInAs(friend, "Bob Ray", me + ":Ann Lee");
        Game.Execute("click UI Root/ButtonFbLogin");
        Game.Execute("click " + Login + "ButtonClose");
        Until(() => server.UserByToken(Token()).SocialIds.ContainsKey((int)SocialTypes.Fb));
        Game.Execute("click UI Root/WINDOW ChapterSelect Group 0/Mail");
        Until(() => Game.Find(Mail + "HasRequests/WrapContent/Request0/Approve") != null);
        Assert.Equal("Ann Lee", GameTests.Text(Mail + "HasRequests/WrapContent/Request0/FriendName"));
        Assert.Null(Game.Find(Mail + "HasRequests/WrapContent/Mail0"));
        Game.Execute("click " + Mail + "HasRequests/WrapContent/Request0");
        Game.Execute("click " + Mail + "ButtonCollect");
        Until(() => server.SocialRequests.Single(r => r.FromUser == myId).State == GameServer.RequestApproved);
        Assert.Equal(new[] { me }, FacebookStandIn.SentRequests.Last().To);

        // Back on the player's device the life waits in the mailbox, and collecting it adds one.
        FacebookStandIn.LogInAs(me, "Ann Lee", friend + ":Bob Ray");
        Restart(mine);
        Game.Execute("click UI Root/WINDOW ChapterSelect Group 0/Mail");
        Until(() => Game.Find(Mail + "HasRequests/WrapContent/Request0/Collect") != null);
        Assert.Equal("Bob Ray", GameTests.Text(Mail + "HasRequests/WrapContent/Request0/FriendName"));
        Game.Execute("click " + Mail + "HasRequests/WrapContent/Request0");
        Game.Execute("click " + Mail + "ButtonCollect");
        Until(() => (int)CurrencyController.Instance.Hp == 4);
        Assert.Equal(GameServer.RequestCollected, server.SocialRequests.Single(r => r.FromUser == myId).State);
    }

    [Fact]
    public void ALoginRegistersOnceAndALaterStartKeepsItAndFetchesTheFriendsLevels()
    {
        var server = StartMenu();
        Until(() => !string.IsNullOrEmpty(Token()));
        string me = NewFbId(), friend = NewFbId();
        var other = OtherPlayer(server, friend);
        SocialServer.Instance.SendLevelHighScore(s => { }, (s, e) => { }, 3, 5000, other);
        Until(() => server.UserByToken(other).Scores.ContainsKey(3));

        int registered = Calls(server, "Register"), friendsSent = Calls(server, "UpdateFriends");
        FacebookStandIn.LogInAs(me, "Ann Lee", friend + ":Bob Ray");
        Game.Execute("click UI Root/ButtonFbLogin");
        Until(() => Calls(server, "UpdateFriends") > friendsSent);
        Game.Wait(1);
        Assert.Equal(registered + 1, Calls(server, "Register"));
        Assert.Equal(friendsSent + 1, Calls(server, "UpdateFriends"));

        // The next start shows the kept login at once, registers it once and fetches the friends' best levels.
        var device = (Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS"), Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA"));
        Restart(device);
        Assert.NotNull(Game.Find("UI Root/FbToggle/ObjectOnLogIn"));
        Assert.NotNull(Game.Find("UI Root/SocialToggle/ObjectOnLogIn"));
        Until(() => SocialCacheData.Instance.FriendsMaxLevels.Any(s => s.UserSocId == friend));
        Assert.Equal(3, SocialCacheData.Instance.FriendsMaxLevels.Single(s => s.UserSocId == friend).Level);
        Assert.Equal(registered + 2, Calls(server, "Register"));
        Assert.Equal(friendsSent + 2, Calls(server, "UpdateFriends"));

        // The map asks for the friend's picture when it is drawn and shows it, once downloaded, on the friend's level.
        const string Level3 = "UI Root/WINDOW ChapterSelect Group 0/Map/ChaptersGrid/Chapter0/Path/LevelPos2/LevelIcon(Clone)";
        Restart(device);
        Until(() => Directory.Exists(Application.persistentDataPath + SK.PathToSaveAvatars));
        Restart(device);
        Assert.NotNull(Game.Find(Level3 + "/FriendPic"));
        Assert.Null(Game.Find(Level3.Replace("LevelPos2", "LevelPos1") + "/FriendPic"));
    }

    [Fact]
    public void TheCloudWindowSavesTheProgressAndLoadsItBack()
    {
        StartMenu();
        // As the admin buttons open it.
        WindowManager.instance.OpenWindow(WindowNames.CloudSave, false);
        Game.Settle();
        const string Cloud = Popups + "WINDOW CloudSave Group 3/";
        CurrencyController.Instance.Money = 777;
        // Nothing saved yet: a load changes nothing.
        Game.Execute("click " + Cloud + "ButtonLoad");
        Assert.Equal(777, (int)CurrencyController.Instance.Money);

        PlayerPrefs.SetInt("LevelMaxReached", 2);
        PlayerPrefs.SetInt("LevelHightScore_1", 4321);
        PlayerPrefs.SetInt("Buster_" + Busters.BMulticolor, 6);
        Game.Execute("click " + Cloud + "ButtonSave");
        CurrencyController.Instance.Money = 5;
        PlayerPrefs.SetInt("LevelMaxReached", 0);
        PlayerPrefs.SetInt("LevelHightScore_1", 0);
        PlayerPrefs.SetInt("Buster_" + Busters.BMulticolor, 0);

        Game.Execute("click " + Cloud + "ButtonLoad");
        Assert.Equal(777, (int)CurrencyController.Instance.Money);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelMaxReached"));
        Assert.Equal(4321, PlayerPrefs.GetInt("LevelHightScore_1"));
        Assert.Equal(6, PlayerPrefs.GetInt("Buster_" + Busters.BMulticolor));
    }

    [Fact]
    public void TheTopsShowTheScoresSentToTheServer()
    {
        var server = StartMenu();
        // Earlier games of this run sent scores too: the tops start empty here.
        lock (server.SocialUsers) foreach (var u in server.SocialUsers) u.Scores.Clear();
        Until(() => !string.IsNullOrEmpty(Token()) && PlayerPrefs.GetInt(SK.UsersTopActive) == 1);
        var other = OtherPlayer(server, NewFbId());
        var otherId = server.UserByToken(other).Id.ToString();
        SocialServer.Instance.SendLevelHighScore(s => { }, (s, e) => { }, 1, 999999, other);
        Until(() => server.UserByToken(other).Scores.ContainsKey(1));

        // With no score sent yet the player places past the one row shown, and is put in that row.
        var top = Popups + "WINDOW TopWindow Group 2/";
        Game.Execute("click UI Root/ButtonTop");
        Until(() => Game.Find(top + "Users/User0") != null && GameTests.Text(top + "Users/User0/Name") == "Компот");
        Game.Execute("click " + top + "ButtonClose");

        // The win window sends the player's score and shows the level's top.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        Game.Settle();
        Game.Execute("click " + GameTests.Play);
        GameTests.WinTheLevel();
        var win = Popups + "WINDOW Win Group 2/";
        var score = GameTests.Text(win + "HighScore");
        Until(() => Game.Find(win + "TopBlock") != null);
        Assert.Equal("Прилипала " + otherId, GameTests.Text(win + "TopUser0/Name"));
        Assert.Equal("999999", GameTests.Text(win + "TopUser0/Score"));
        Assert.Equal("Компот", GameTests.Text(win + "TopUser1/Name"));
        Assert.Equal(score, GameTests.Text(win + "TopUser1/Score"));
        Assert.Equal(int.Parse(score), server.UserByToken(Token()).Scores[1]);

        // The map's top of all levels puts the other player first too.
        Game.Execute("click " + win + "ButtonMenu");
        Game.Execute("click UI Root/ButtonTop");
        Until(() => Game.Find(top + "HasRequests") != null && Game.Find(top + "Users/User1") != null);
        Assert.Equal("Прилипала " + otherId, GameTests.Text(top + "Users/User0/Name"));
        Assert.Equal("999999", GameTests.Text(top + "Users/User0/Score"));
        Until(() => GameTests.Text(top + "Users/User1/Name") == "Компот");
    }
}
