/*
 * Asks for hearts through social login. Activation shows the logged-in or logged-out panel based
 * on Facebook login state. A VK or Facebook login event while the window is active opens the
 * Facebook follow-up window, provided Facebook is logged in.
 */
using DarkTonic.MasterAudio;
using Match3Core.ECS.Game.Stuff;
using Match3Core.GameAnalytic;
using UnityEngine;

public class UIWindowNeedHearts : SimpleWindow
{
    public GameObject IsNotLogin;
    public GameObject IsLogin;

    public WindowNames VkWindowNameOpen;
    public WindowNames FbWindowNameOpen;

    protected override void Init()
    {
        base.Init();
        Messenger.AddListener( SelriRex.VkEvents.VKLogIn.ToString(), AskFriendsForHp );
        Messenger.AddListener( FbEvents.FbLogIn.ToString(), AskFriendsForHp );
    }

    protected override void Destroyed()
    {
        Messenger.RemoveListener( SelriRex.VkEvents.VKLogIn.ToString(), AskFriendsForHp );
        Messenger.RemoveListener( FbEvents.FbLogIn.ToString(), AskFriendsForHp );
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        SetView( Facebook.Unity.FB.IsLoggedIn );
    }

    void SetView(bool state)
    {
        NGUITools.SetActive( IsLogin, state);
        NGUITools.SetActive( IsNotLogin, !state);
    }

    /// <summary>
    /// Both login events end here; it does nothing while the window is inactive or when Facebook is
    /// not logged in.
    /// </summary>
    public void AskFriendsForHp()
    {
        if ( !IsActive )
            return;
        if ( Facebook.Unity.FB.IsLoggedIn )
            WindowManager.instance.OpenWindow( FbWindowNameOpen );
    }
}
