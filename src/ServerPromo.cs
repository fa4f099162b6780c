using System;
using System.Collections;
using System.Collections.Generic;
using SelriRex;
using UnityEngine;

/// <summary>
/// Sends a promo code to the promo server as a form signed with the config's SoltPromoServer (the
/// "sign" field, as ServerRequester signs), with the user's key beside it. The server's answer is a
/// JSON object of what the code grants, e.g. {"Money":100,"BBum":2}; it goes whole to
/// OnGetPromoFromServer and to the AnswerFromPromoServer broadcast. A failed request is logged and
/// answered to no one.
/// </summary>
public class ServerPromo : MonoBehaviour
{
    public string UrlPromoServer;

    public event Action<string> OnGetPromoFromServer;

    public void SendCodeToServer(string code)
    {
        StartCoroutine(SendCode(code));
    }

    private IEnumerator SendCode(string code)
    {
        var fields = new Dictionary<string, string>
        {
            { "code", code },
            { "user", Eprefs.GetString(SK.UserKey, SystemInfo.deviceUniqueIdentifier) }
        };
        var form = new WWWForm();
        foreach (var field in fields)
        {
            form.AddField(field.Key, field.Value);
        }
        form.AddField("sign", ServerRequester.MakeSign(fields, ConfigManager.GetConfig().SoltPromoServer));

        var www = new WWW(UrlPromoServer, form);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning("Promo server error " + www.error);
            yield break;
        }

        var answer = www.text;
        if (OnGetPromoFromServer != null)
        {
            OnGetPromoFromServer(answer);
        }
        Messenger.Broadcast(TormenexEvents.AnswerFromPromoServer.ToString(), answer);
    }
}
