/*
 * Shows a single save input in the grid when ShowSaveLocalLevel or ShowSaveLocalSession is
 * broadcast. CreatePref clears the grid, adds one InputLevelPrefab and repositions the grid. The
 * caller then sets the event the input will send, SaveLocalLevel or SaveLocalSession, so the same
 * prefab serves both.
 */
using UnityEngine;

public class UIInputSaveSession : UIGridBase
{
    public GameObject InputLevelPrefab;

    public void Awake()
    {
        Messenger.AddListener(GameEvents.ShowSaveLocalLevel.ToString(), OpenLevel);
        Messenger.AddListener(GameEvents.ShowSaveLocalSession.ToString(), OpenSession);
    }

    public void OnDestroy()
    {
        Messenger.RemoveListener(GameEvents.ShowSaveLocalLevel.ToString(), OpenLevel);
        Messenger.RemoveListener(GameEvents.ShowSaveLocalSession.ToString(), OpenSession);
    }

    private void OpenSession()
    {
        UIButtonSaveSessionTofile b = CreatePref();
        b.SetType(GameEvents.SaveLocalSession);
    }

    private void OpenLevel()
    {
        UIButtonSaveSessionTofile b = CreatePref();
        b.SetType(GameEvents.SaveLocalLevel);
    }

    private UIButtonSaveSessionTofile CreatePref()
    {
        // Clearing first keeps at most one input in the grid, even when the events arrive more
        // than once.
        DelAllElementsInGrid();

        GameObject go = TormenexStatic.InstantiateInParent(InputLevelPrefab, Grid.transform);
        UIButtonSaveSessionTofile b = go.GetComponent<UIButtonSaveSessionTofile>();
        if (b == null)
        {
            Debug.LogError("Not found component");
            return null;
        }
        // The grid is repositioned only after a button with the expected component has been found.
        Reposition();
        return b;
    }
}
