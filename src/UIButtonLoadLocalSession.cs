/*
 * List entry for one level or session file. Setup stores the path and resources flag and labels
 * the entry with the file name without its extension, for example "lvl12" for ".../lvl12.txt". A
 * click sends an admin message and then LoadLevelByPath with both values.
 */
using Assets.Scripts.Match3;
using System.IO;
using UnityEngine;

public class UIButtonLoadLocalSession : MonoBehaviour
{
    public UILabel LabelId;
    public UIButton Button;

    private string _pathToFile;
    private bool _fromRes;

    private void OnClick()
    {
        Messenger.Broadcast(GameEvents.AdminMessage.ToString(), 0, "Load level " + _pathToFile);
        Messenger.Broadcast<string,bool>(GameEvents.LoadLevelByPath.ToString(), _pathToFile, _fromRes);
    }

    public void Setup(string fpath, bool fromRes)
    {
        _fromRes = fromRes;
        _pathToFile = fpath;
        string fileName = Path.GetFileNameWithoutExtension(fpath);
        LabelId.text = fileName;
        name = "Level " + fileName;
    }
}
