/*
 * On Start, walks the meta games. Each one unlocked by the player's max level is added to the
 * mailbox if it is not completed. Completed games are also added if their mail animation flag is
 * still unset. A one-time notification is shown when the max level equals the game's unlock level
 * exactly. CloseNotify swaps the notification for the mailbox.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMetaGameWindow : SimpleWindow
{
    public MetaGame[] Games;

    public UILabel TaskNotifyDescriptionLabel;
    // Use this for initialization
    void Start()
    {
        Initialize();
    }

    void Initialize()
    {

        CheckTask();
    }

    void CheckTask()
    {
        var maxReachedLevel = Eprefs.GetInt(SK.LevelMaxReached, 0);

        foreach (MetaGame game in Games)
        {
            if (maxReachedLevel >= game.LevelUnlock)
            {
                if (Eprefs.GetBool(SK.MetaGameCompletePrefix + game.MetaTaskNumber, false) == false)
                {
                    CreateMail(game);
                    // Exact equality means the notification appears only at the unlock level
                    // itself. The saved flag stops it from repeating. If several games match, the
                    // label shows the last one.
                    if (maxReachedLevel == game.LevelUnlock && !Eprefs.GetBool(SK.ShowNotyfiForMetaGame_ + game.MetaTaskNumber, false))
                    {
                        ShowNotify(game.MetaTaskNumber);
                    }
                }
                else
                {
                    // Completed games keep getting a mail until their MetaGameAnimateMail flag is
                    // set.
                    if (Eprefs.GetBool(SK.MetaGameAnimateMail + game.MetaTaskNumber, false) == false)
                        CreateMail(game);
                }
            }
        }
    }

    void CreateMail(MetaGame game)
    {
        var mail = WindowManager.instance.GetWindowByName(WindowNames.MailBox) as UIWindowMailBox;
        mail.AddNewGame(game);
    }

    void ShowNotify(int taskNumber)
    {
        TaskNotifyDescriptionLabel.text = I2.Loc.ScriptLocalization.Get(LK.MetaGameNotifyDescription + taskNumber);
        // The flag is saved before the window opens, so the notification shows once even if the
        // window is closed without reading it.
        Eprefs.SetBool(SK.ShowNotyfiForMetaGame_ + taskNumber, true);
        ActivateThis(false);
        
    }

    public void CloseNotify()
    {
        DeactivateThis();
        WindowManager.instance.OpenWindow(WindowNames.MailBox, false);
    }


}
