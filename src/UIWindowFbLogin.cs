/*
 * Login window that starts a Facebook login from CutsomActivate and shows a success or failure
 * object when FbLogInWithState arrives. The listener is added in Init and removed in Destroyed.
 */
using UnityEngine;
using SelriRex;

public class UIWindowFbLogin : SimpleWindow {

    public GameObject WaitLogin;
    public GameObject LoginTrue;
    public GameObject LoginFalse;
    /// <summary>
    /// Static, so the choice between publish and read permissions applies to every instance.
    /// </summary>
    public static bool SetWritePermissions;

    protected override void Init()
    {
        base.Init();
        Messenger.AddListener<bool>(FbEvents.FbLogInWithState.ToString(), OnLogin);
    }
	

    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener<bool>(FbEvents.FbLogInWithState.ToString(), OnLogin);
    }


    protected override void CutsomActivate()
    {
        if(SetWritePermissions)
        {
            FbController.Instance.LogInWithPublishPermissions();
        }
        else
        {
            FbController.Instance.LogInWithReadPermissions();
        }
    }

    void OnLogin(bool state)
    {
        // The wait object is hidden whatever the result; a true state shows LoginTrue, and a false
        // one shows LoginFalse.
        NGUITools.SetActive(WaitLogin, false);
        NGUITools.SetActive(LoginTrue, state);
        NGUITools.SetActive(LoginFalse, !state);
    }


}
