/*
 * Each public method broadcasts one save or load event, to show save dialogs or load levels and
 * sessions.
 */
using Assets.Scripts.Match3;
using UnityEngine;
using Match3;

public class UIWindowSaveLoad : SimpleWindow {
    public void SaveLevel()
    {
        Messenger.Broadcast(GameEvents.ShowSaveLocalLevel.ToString());
    }

    public void LoadLocalLevel()
    {
        Messenger.Broadcast(GameEvents.LoadLocalLevels.ToString());
    }

    public void ShowSaveLocalSession()
    {
        Messenger.Broadcast(GameEvents.ShowSaveLocalSession.ToString());
    }

    public void LoadLocalSession()
    {
        Messenger.Broadcast(GameEvents.LoadLocalSessions.ToString());
    }

    public void LoadGameLevels()
    {
        Messenger.Broadcast(GameEvents.LoadLocalInGameLevels.ToString());
    }

    public void LoadCurSessionToView()
    {
        // This event also carries the current game's session to the view.
        Messenger.Broadcast<SessionStackTrace>(GameEvents.LoadSessionToUI.ToString(), GameLoader.Instance.CurGC.Session);
    }
}
