using UnityEngine;

/// <summary>
/// A meta-game task's object on the chapter map: it shows whether its task is done.
/// </summary>
public class MetaGameController : MonoBehaviour
{
    public MetaGame MetaData;
    public GameObject CompletedView;
    public GameObject NotCompletedView;

    public bool CompleteGame
    {
        get { return Eprefs.GetBool(SK.MetaGameCompletePrefix + MetaData.MetaTaskNumber, false); }
    }

    public void Init()
    {
        NGUITools.SetActive(CompletedView, CompleteGame);
        NGUITools.SetActive(NotCompletedView, !CompleteGame);
    }

    public void CompleteMetaGame()
    {
        Eprefs.SetBool(SK.MetaGameCompletePrefix + MetaData.MetaTaskNumber, true);
        Init();
    }
}
