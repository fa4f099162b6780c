/*
 * Exit-confirmation window that shows cloud-specific content during cloud levels. On exit it
 * records cloud progress and loads the main menu.
 */
using Assets.Scripts.Match3;

public class UIExitFromLevelWindow : SimpleWindow
{
    private bool showCloudAdventurePopUp;
    public UILabel DescriptionLabel;
    public UnityEngine.GameObject DefaultContent;
    public UnityEngine.GameObject CloudContent;
    protected override void CutsomActivate()
    {
        ShowCloudAdventureNotification();
    }
    public void ShowCloudAdventureNotification()
    {
        NGUITools.SetActive(DefaultContent, !IsClouds());
        NGUITools.SetActive(CloudContent, IsClouds());
    }
    public void Exit()
    {
        if (IsClouds())
        {
            // Stores 4 if the first cloud chest is complete, otherwise 1. Either value makes
            // IsClouds false afterwards.
            Eprefs.SetInt("LevelMaxReachedInClouds", Eprefs.GetBool(SK.CloudFirstChestComplete, false) ? 4 : 1);
        }
        WindowManager.instance.LoadSceneAsync(SceneNames.MainMenu, 0.0f);
    }
    private bool IsClouds()
    {
        // Levels 30001 to 44999 count as clouds, unless the stored cloud value is already 1 or 4.
        if (GameLoader.Instance.Level > 30000 && GameLoader.Instance.Level < 45000)
        {
            if (Eprefs.GetInt("LevelMaxReachedInClouds", 0) != 1)
            {
                return Eprefs.GetInt("LevelMaxReachedInClouds", 0) != 4;
            }
            return false;
        }
        return false;
    }
}
