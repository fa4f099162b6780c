/*
 * Loading screen that opens itself on the first progress event, shows one random tip and fills a
 * bar with the reported progress.
 */
using UnityEngine;using System.Collections;

public class UIWindowLoadWithTips : SimpleWindow
{
    public GameObject[] Tips;
    public UISprite ForegroundSprite;

    /// <summary>
    /// The listener follows OnEnable and OnDisable rather than window activation, so progress
    /// events are heard while the object is enabled.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger.AddListener<float>(TormenexEvents.LoadingSceneProgress.ToString(), OnLoadChange);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger.RemoveListener<float>(TormenexEvents.LoadingSceneProgress.ToString(), OnLoadChange);

    }

    protected override void CutsomActivate()
    {
        // Random.Range with int bounds excludes the upper bound, giving an index from 0 to
        // Tips.Length-1.
        var index = Random.Range(0, Tips.Length);
        NGUITools.SetActive(Tips[index],true);
    }

    protected override void CutsomDeActivate()
    {
    }

    private void OnLoadChange(float progress)
    {
        if(!IsActive)
            ActivateThis();
        ForegroundSprite.fillAmount = progress;
    }
}
