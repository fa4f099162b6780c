/// <summary>
/// Cloud save window. Save and Load hand the work to CloudSaveLoadController, and the window keeps
/// no state.
/// </summary>
public class UIWindowCloud : SimpleWindow
{
    #region public

    public void Save()
    {
        CloudSaveLoadController.Instance.Save();
    }

    public void Load()
    {
        CloudSaveLoadController.Instance.Load();
    }

    #endregion
}
