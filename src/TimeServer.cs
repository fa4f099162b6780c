using System.Collections;
using UnityEngine;

/// <summary>
/// Asks the time server (ConfigGame.UrlTimeServer) for the current time, in whole seconds since the
/// Unix epoch, and hands the answer on as TormenexEvents.AnswerFromTimeServer, so that the rewards
/// measure time away by the server's clock and not the device's. No answer, no event.
/// </summary>
public class TimeServer : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(AskTime());
    }

    IEnumerator AskTime()
    {
        var www = new WWW(ConfigManager.GetConfig().UrlTimeServer);
        yield return www;
        int servTime;
        if (www.error != null || !int.TryParse(www.text.Trim(), out servTime))
        {
            Debug.LogError("time server error " + www.error);
            yield break;
        }
        Messenger.Broadcast<int>(TormenexEvents.AnswerFromTimeServer.ToString(), servTime);
    }
}
