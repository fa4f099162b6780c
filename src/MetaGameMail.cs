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
}
