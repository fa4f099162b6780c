using UnityEngine;

/// <summary>
/// A mailbox row that announces a meta-game task.
/// </summary>
public class MetaGameMail : MonoBehaviour
{
    public UILabel Description;
    public MetaGame Game;

    public void SetView(MetaGame game)
    {
        Game = game;
        Description.text = I2.Loc.ScriptLocalization.Get(LK.MetaGameNotifyDescription + game.MetaTaskNumber);
    }

    /// <summary>
    /// Collecting the mail: it leaves the mailbox for good (its mail-animation flag), the mailbox
    /// closes and the map shows the task being completed.
    /// </summary>
    public void Collect()
    {
        Eprefs.SetBool(SK.MetaGameAnimateMail + Game.MetaTaskNumber, true);
        Messenger.Broadcast(SelriRex.SocialEvents.DeleteTask.ToString(), Game);
        WindowManager.instance.GetWindowByName(WindowNames.MailBox).DeactivateThis();
        var loader = WindowManager.instance.GetWindowByName(WindowNames.ChapterSelect) as MenuChapterLoader;
        loader.ActivateMetaGameByNumber(Game.MetaTaskNumber);
    }
}
