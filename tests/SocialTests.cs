using System;
using System.Collections.Generic;
using System.Diagnostics;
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

    [Fact]
    public void ALifeAskedFromAFriendIsSentByHimAndCollectedInTheMailbox()
    {
        var server = StartMenu(hp: 3);
        Until(() => !string.IsNullOrEmpty(Token()));
        string me = NewFbId(), friend = NewFbId();
        var friendToken = OtherPlayer(server, friend);
        FacebookStandIn.LogInAs(me, "Ann Lee", friend + ":Bob Ray");
        Game.Execute("click UI Root/ButtonFbLogin");
        Until(() => server.UserByToken(Token()).SocialIds.ContainsKey((int)SocialTypes.Fb));

        // The player asks the friend for a life, as the friends window's Send does.
        FbController.Instance.AskForLife("Life", "Send me a life", new List<string> { friend });
        Until(() => SocialServer.Instance.CacheSended.Any(r => r.user_socid == friend));

        // The friend, on his device, finds the request and sends the life.
        SocialServer.Instance.GetAllReqToMe(friendToken);
        Until(() => SocialServer.Instance.AllReqToMe != null && SocialServer.Instance.AllReqToMe.Count == 1);
        var asked = SocialServer.Instance.AllReqToMe[0];
        Assert.Equal(me, asked.user_socid);
        Assert.Equal(SocialRequest.Request, asked.request_type);
        SocialServer.Instance.ApproveDisapproveRequest(asked.id, true, friendToken);
        Until(() => server.SocialRequests.Single(r => r.Id == asked.id).State == GameServer.RequestApproved);

        // The player's device gets the life to collect, and the mailbox adds it.
        SocialServer.Instance.GetAllMyApprovedReq();
        Until(() => SocialServer.Instance.AllReqToCollect != null && SocialServer.Instance.AllReqToCollect.Count == 1);
        Assert.Equal(friend, SocialServer.Instance.AllReqToCollect[0].user_socid);
        SocialServer.Instance.MassApprove(new List<int> { asked.id });
        Until(() => (int)CurrencyController.Instance.Hp == 4);
        Assert.Equal(GameServer.RequestCollected, server.SocialRequests.Single(r => r.Id == asked.id).State);

        // A life is collected once.
        SocialServer.Instance.CollectRequest(asked.id);
        Game.Wait(1);
        Thread.Sleep(200);
        Game.Wait(1);
        Assert.Equal(4, (int)CurrencyController.Instance.Hp);
    }

    [Fact]
    public void TheFriendsWindowKeepsItsListOffEvenWhenLoggedInAsTheShippedCodeHasIt()
    {
        StartMenu();
        Until(() => !string.IsNullOrEmpty(Token()));
        FacebookStandIn.LogInAs(NewFbId(), "Ann Lee", NewFbId() + ":Bob Ray");
        Game.Execute("click UI Root/ButtonFbLogin");
        Game.Execute("click " + Login + "ButtonClose");
        Until(() => FbController.Instance.CurAppUsers.Count == 1);

        // ToggleByLoginState's login state is a constant false (as in the VK window and SocialCacheData.IsLogin).
        var friends = Popups + "WINDOW AskFriends Group 2/";
        Game.Execute("click UI Root/ButtonFriends");
        Assert.NotNull(Game.Find(friends + "NotLogin"));
        Assert.Null(Game.Find(friends + "IsLogin"));
        Game.Execute("click " + friends + "NotLogin/ButtonFbLogin");
        Assert.NotNull(Game.Find(Login + "LoginTrue"));
        Assert.Null(Game.Find(friends + "IsLogin"));

        // Invites go through Facebook's request dialog, to the friends who do not play yet.
        string invited = NewFbId();
        FacebookStandIn.SetInvitableFriends(invited + ":Cid Moe");
        Game.Execute("click " + Login + "ButtonClose");
        Game.Execute("click " + friends + "ButtonInvite");
        var sent = FacebookStandIn.SentRequests.Last();
        Assert.Equal("Invite", sent.Data);
        Assert.Equal(new[] { invited }, sent.To);
    }

    [Fact]
    public void TheCloudWindowsSaveAndLoadRunAsTheControllerHasThem()
    {
        StartMenu();
        // As the admin buttons open it; the shipped controller's cloud calls are empty.
        WindowManager.instance.OpenWindow(WindowNames.CloudSave, false);
        Game.Settle();
        const string Cloud = Popups + "WINDOW CloudSave Group 3/";
        var thrown = new List<string>();
        Action<string, LogType> log = (m, t) => { if (t == LogType.Exception) thrown.Add(m); };
        UnityEngine.Debug.Logged += log;
        Game.Execute("click " + Cloud + "ButtonSave");
        Game.Execute("click " + Cloud + "ButtonLoad");
        UnityEngine.Debug.Logged -= log;
        Assert.Empty(thrown);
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

        // The win window sends the player's score and shows the level's top.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        Game.Settle();
        Game.Execute("click " + GameTests.Play);
        for (int i = 0; i < 25 && GameTests.Gc.CurGameState == GameState.CanMove; i++) GameTests.PlayAMove();
        Assert.True(GameTests.IsOpen(WindowNames.Win));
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
        var top = Popups + "WINDOW TopWindow Group 2/";
        Until(() => Game.Find(top + "HasRequests") != null && Game.Find(top + "Users/User1") != null);
        Assert.Equal("Прилипала " + otherId, GameTests.Text(top + "Users/User0/Name"));
        Assert.Equal("999999", GameTests.Text(top + "Users/User0/Score"));
        Until(() => GameTests.Text(top + "Users/User1/Name") == "Компот");
    }
}
