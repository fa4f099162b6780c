/*
 * Window that shows its not-may-travel view on activation and reports chapter download progress.
 * Below 1 it shows the loading view and fills the progress sprite; at 1 or above it closes.
 */
using UnityEngine;

public class UIWindowLastChapter : SimpleWindow
{
	public GameObject Loading;
	public GameObject NotLoading;
	public UISprite SpriteProgress;

	public GameObject MayTravel;
	public GameObject NotMayTravel;

	private ConfigGame _currentConfig;
	
	public UIWindowLastChapter()
	{
	}

	protected override void Init()
	{
		base.Init();
		_currentConfig = ConfigManager.GetConfig();
	}
	
	protected override void CutsomActivate()
	{
		base.CutsomActivate();
		NGUITools.SetActive(NotMayTravel, true);
	}

	protected override void Destroyed()
	{
		base.Destroyed();
	}

	
	private void DownloadSomeLevel(int chap, float progress)
	{
		if (progress < 1f)
		{
			NGUITools.SetActive(Loading, true);
			NGUITools.SetActive(NotLoading, false);
			Debug.Log("download c " + chap + " progress " + progress);		
			// Progress is used directly as the fill fraction, so 0.25 fills a quarter of the
			// sprite.
			SpriteProgress.fillAmount = progress;
		}
		else
		{
			DeactivateThis();
		}
	}
}
