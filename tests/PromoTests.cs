using System.Collections.Generic;
using Assets.Scripts.Match3;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Promo codes and the support form through the scenes as player/ builds them: codes from the promo
/// window or the support form go to the server stand-in through one client, and the form grants the
/// answer (then the menu reloads); the options open both.
/// </summary>
public class PromoTests
{
    private const string Promo = "UI Root/Popups/WINDOW Promo Group 2/";
    private const string Mail = "UI Root/Popups/WINDOW EmailInput Group 2/";
    private const string Options = "UI Root/Popups/WINDOW Options Group 2/";
    private const string MapOptions = "UI Root/WINDOW ChapterSelect Group 0/ButtonOptions";

    /// <summary>A new code in the running server's table, of the 18 characters the support form takes for a code.</summary>
    private static string AddCode(Dictionary<string, int> grants)
    {
        var code = "test-" + System.Guid.NewGuid().ToString("N").Substring(0, 13);
        var server = GameServer.Start(ConfigManager.GetConfig().UrlForCheckConf);
        lock (server.PromoCodes) server.PromoCodes[code] = grants;
        return code;
    }

    [Fact]
    public void ACodeTypedInThePromoWindowIsGrantedAndTheMenuReloads()
    {
        TestSetup.StartMenu();
        var code = AddCode(new Dictionary<string, int> { { "Money", 150 }, { "BBum", 2 } });
        int money = PlayerPrefs.GetInt("MoneyCount"), bum = PlayerPrefs.GetInt("Buster_BBum");
        Game.Execute("click " + MapOptions);
        Game.Execute("click " + Options + "ButtonPromo");
        Assert.True(GameTests.IsOpen(WindowNames.Promo));

        Game.Execute("type " + Promo + "Input/InputField " + code);
        Game.Execute("click " + Promo + "SendButton");

        Assert.Equal(money + 150, PlayerPrefs.GetInt("MoneyCount"));
        Assert.Equal(bum + 2, PlayerPrefs.GetInt("Buster_BBum"));
        Assert.False(GameTests.IsOpen(WindowNames.Promo), "the menu reloaded");
    }

    /// <summary>The options' mail button opens the form; the sum is answered and a text typed.</summary>
    private static void OpenFormAndType(string text)
    {
        Game.Execute("click " + MapOptions);
        Game.Execute("click " + Options + "ButtonMail");
        Assert.True(GameTests.IsOpen(WindowNames.EmailInput));
        Assert.NotNull(Game.Find(Mail + "ButtonSendDisabled"));

        var question = GameTests.Text(Mail + "Question/QuestionLabel").TrimEnd('=', ' ').Split('+');
        Game.Execute("type " + Mail + "Question/AnswerInput " + (int.Parse(question[0]) + int.Parse(question[1])));
        Game.Execute("type " + Mail + "MailInput " + text);
        Assert.Null(Game.Find(Mail + "ButtonSendDisabled"));
    }

    [Fact]
    public void TheMailButtonOpensTheSupportFormWhichSendsAMail()
    {
        TestSetup.StartMenu();
        Application.OpenedUrls.Clear();
        OpenFormAndType("The game freezes");

        Game.Execute("click " + Mail + "ButtonSend");

        Assert.False(GameTests.IsOpen(WindowNames.EmailInput));
        Assert.Single(Application.OpenedUrls);
        Assert.StartsWith("mailto:" + ConfigManager.GetConfig().SupportEmail + "?subject=%5BMIMMCH%5D%20Support%20request&body=Please%20describe%20the%20problem%3A", Application.OpenedUrls[0]);
        Assert.Contains("The%20game%20freezes", Application.OpenedUrls[0]);
    }

    [Fact]
    public void ACodeTypedIntoTheSupportFormIsSentAsAPromoCode()
    {
        TestSetup.StartMenu();
        Application.OpenedUrls.Clear();
        var code = AddCode(new Dictionary<string, int> { { "SKozel", 3 } });
        OpenFormAndType(code.ToUpperInvariant());

        Game.Execute("click " + Mail + "ButtonSend");

        Assert.Equal(3, Eprefs.GetInt(SK.SkillCountPrefix + Skills.SKozel));
        Assert.Empty(Application.OpenedUrls);
    }
}
