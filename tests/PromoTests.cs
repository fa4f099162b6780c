using System.Collections.Generic;
using Assets.Scripts.Match3;
using GameServerStandIn;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Promo codes and the support form through the scenes as player/ builds them: codes go to the
/// server stand-in, whose answer to the support form's code the form grants (then the menu reloads)
/// and whose answer to the promo window's code that window shows; the options open both.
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
    public void ThePromoWindowFromTheOptionsShowsWhatACodeGivesAndThenThatItIsUsed()
    {
        TestSetup.StartMenu();
        var code = AddCode(new Dictionary<string, int> { { "Money", 150 }, { "BBum", 2 } });
        const string grid = Promo + "OutoffGrid/Grid/";
        Game.Execute("click " + MapOptions);
        Game.Execute("click " + Options + "ButtonPromo");
        Assert.True(GameTests.IsOpen(WindowNames.Promo));

        Game.Execute("type " + Promo + "Input/InputField " + code);
        Game.Execute("click " + Promo + "SendButton");

        Assert.True(GameTests.IsOpen(WindowNames.Promo), "the answer is shown, no reload");
        Assert.Equal("Coins", GameTests.Text(grid + "RewardMoney/Label"));
        Assert.Equal("Bomb", GameTests.Text(grid + "RewardBBum/Label"));
        Assert.Null(Game.Find(grid + "RewardWrongCode"));
        Assert.Null(Game.Find(Promo + "Input"));

        // The same code again: the server refuses it, and the window says so.
        Game.Execute("click " + Promo + "ButtonClose");
        Game.Execute("click " + Options + "ButtonPromo");
        Game.Execute("type " + Promo + "Input/InputField " + code);
        Game.Execute("click " + Promo + "SendButton");

        Assert.Equal("The code is wrong or already used", GameTests.Text(grid + "RewardWrongCode/Label"));
        Assert.Null(Game.Find(grid + "RewardMoney"));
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
