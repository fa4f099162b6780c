/*
 * Shows scene-loading progress: each progress event opens the window if it is closed and sets the
 * bar's fill, which NGUI reads in the range 0 to 1.
 */
using UnityEngine;

public class UIWindowLoadScene : SimpleWindow
{
	public UISprite ForegroundSprite;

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

    void OnLoadChange(float progress)
    {
		if (!IsActive)
		{
			ActivateThis();
		}
		ForegroundSprite.fillAmount = progress;
    }

}
