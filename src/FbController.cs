using System.Collections.Generic;
using Facebook.Unity;
using I2.Loc;
using SelriRex;
using UnityEngine;

/// <summary>
/// Persistent wrapper over the Facebook SDK: login and logout, the player's name and avatar, friends who play
/// (CurAppUsers) and friends to invite (CurInvitedUsers), and the app request dialogs for invites and lives.
/// The player and both friend lists are kept in prefs while logged in. Made on first use when the scene holds
/// none.
/// </summary>
public class FbController : MonoBehaviour {
    static FbController _instance;
    public List<FbUser> CurInvitedUsers = new List<FbUser> ();
    public List<FbUser> CurAppUsers = new List<FbUser> ();
    FbUser _curUser;
    Texture2D _userAvatar;

    static readonly List<string> ReadPermissions = new List<string> () { "public_profile", "user_friends" };
    static readonly List<string> PublishPermissions = new List<string> () { "publish_actions" };

    public static FbController Instance {
        get {
            if (_instance == null) {
                new GameObject ("FbController").AddComponent<FbController> ();
            }
            return _instance;
        }
    }

    void Awake () {
        if (_instance == null) {
            _instance = this;
            DontDestroyOnLoad (gameObject);
            Init ();
        } else if (_instance != this) {
            Destroy (gameObject);
        }
    }

    void Init () {
        if (FB.IsInitialized) {
            OnInitComplete ();
        } else {
            FB.Init (OnInitComplete);
        }
    }

    /// <summary>
    /// A session kept by the SDK shows the saved player and friends at once, then asks the Graph again; with
    /// none the saved ones are dropped.
    /// </summary>
    void OnInitComplete () {
        if (!FB.IsLoggedIn) {
            ClearUser ();
            return;
        }
        LoadCache ();
        OnLoggedIn ();
    }

    public void LogInWithReadPermissions () {
        FB.LogInWithReadPermissions (ReadPermissions, OnLogin);
    }

    public void LogInWithPublishPermissions () {
        FB.LogInWithPublishPermissions (PublishPermissions, OnLogin);
    }

    /// <summary>
    /// FbLogInWithState tells the login window how its request ended; FbLogIn follows once the player is known
    /// (the friends are asked first, so a window that FbLogIn opens lists them).
    /// </summary>
    void OnLogin (ILoginResult result) {
        if (result == null || result.Cancelled || !string.IsNullOrEmpty (result.Error) || !FB.IsLoggedIn) {
            Debug.Log ("Fb login failed " + (result != null ? result.Error : null));
            Messenger.Broadcast<bool> (FbEvents.FbLogInWithState.ToString (), false);
            return;
        }
        OnLoggedIn ();
        Messenger.Broadcast<bool> (FbEvents.FbLogInWithState.ToString (), true);
    }

    void OnLoggedIn () {
        if (SocialServer.Instance != null) {
            SocialServer.Instance.RegisterOnServer (SocialTypes.Fb, AccessToken.CurrentAccessToken.UserId);
        }
        FB.API ("/me/friends?fields=id,name,picture", HttpMethod.GET, OnAppFriends);
        FB.API ("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, OnInvitableFriends);
        FB.API ("/me?fields=id,name,picture", HttpMethod.GET, OnUserInfo);
        FB.API ("/me/picture?type=square&width=128&height=128", HttpMethod.GET, OnUserPicture);
    }

    void OnUserInfo (IGraphResult result) {
        if (!string.IsNullOrEmpty (result.Error)) {
            Debug.LogWarning ("Fb user info " + result.Error);
            return;
        }
        _curUser = SerializeProxy.DeserializeObject<FbUser> (result.RawResult);
        Eprefs.SetString (SK.FbCurUser, result.RawResult);
        Messenger.Broadcast (FbEvents.FbLogIn.ToString ());
    }

    void OnUserPicture (IGraphResult result) {
        if (!string.IsNullOrEmpty (result.Error)) {
            Debug.LogWarning ("Fb user picture " + result.Error);
            return;
        }
        _userAvatar = result.Texture;
    }

    /// <summary>
    /// Friends who play are sent to the social server, which links their scores and requests.
    /// </summary>
    void OnAppFriends (IGraphResult result) {
        var users = ReadUsers (result);
        if (users == null) {
            return;
        }
        CurAppUsers = users;
        Eprefs.SetString (SK.FbFriendsAppJson, SerializeProxy.SerializeObject (users));
        if (SocialServer.Instance != null) {
            SocialServer.Instance.RegisterAppFriends (CurAppUsers, SocialTypes.Fb);
        }
    }

    void OnInvitableFriends (IGraphResult result) {
        var users = ReadUsers (result);
        if (users == null) {
            return;
        }
        CurInvitedUsers = users;
        Eprefs.SetString (SK.FbFriendsJson, SerializeProxy.SerializeObject (users));
    }

    static List<FbUser> ReadUsers (IGraphResult result) {
        if (!string.IsNullOrEmpty (result.Error)) {
            Debug.LogWarning ("Fb friends " + result.Error);
            return null;
        }
        var page = SerializeProxy.DeserializeObject<FbUsersPage> (result.RawResult);
        return page != null && page.data != null ? page.data : new List<FbUser> ();
    }

    void LoadCache () {
        _curUser = SerializeProxy.DeserializeObject<FbUser> (Eprefs.GetString (SK.FbCurUser));
        CurAppUsers = SerializeProxy.DeserializeObject<List<FbUser>> (Eprefs.GetString (SK.FbFriendsAppJson)) ?? new List<FbUser> ();
        CurInvitedUsers = SerializeProxy.DeserializeObject<List<FbUser>> (Eprefs.GetString (SK.FbFriendsJson)) ?? new List<FbUser> ();
    }

    void ClearUser () {
        _curUser = null;
        _userAvatar = null;
        CurAppUsers = new List<FbUser> ();
        CurInvitedUsers = new List<FbUser> ();
        Eprefs.SetString (SK.FbCurUser, string.Empty);
        Eprefs.SetString (SK.FbFriendsAppJson, string.Empty);
        Eprefs.SetString (SK.FbFriendsJson, string.Empty);
    }

    public void Logout () {
        FB.LogOut ();
        ClearUser ();
        Messenger.Broadcast (FbEvents.FbLogOut.ToString ());
    }

    /// <summary>
    /// Name and picture URL of a friend, who plays or not; null for an id that is no friend.
    /// </summary>
    public string[] NameAndPhotoByID (string id) {
        var user = FindUser (CurAppUsers, id) ?? FindUser (CurInvitedUsers, id);
        if (user == null) {
            return null;
        }
        var url = user.picture != null && user.picture.data != null ? user.picture.data.url : null;
        return new[] { user.name, url };
    }

    static FbUser FindUser (List<FbUser> users, string id) {
        foreach (var user in users) {
            if (user.id == id) {
                return user;
            }
        }
        return null;
    }

    /// <summary>
    /// The player's picture, null until it has come.
    /// </summary>
    public Texture2D GetUserAvatar () {
        return _userAvatar;
    }

    /// <summary>
    /// The first word of the player's name, "Ann" for "Ann Lee"; empty while logged out.
    /// </summary>
    public string GetShotUserName () {
        if (_curUser == null || string.IsNullOrEmpty (_curUser.name)) {
            return string.Empty;
        }
        var space = _curUser.name.IndexOf (' ');
        return space > 0 ? _curUser.name.Substring (0, space) : _curUser.name;
    }

    /// <summary>
    /// Without a canvas the SDK's own picker chooses among friends who don't play.
    /// </summary>
    public void SendInvites () {
        FB.AppRequest (ScriptLocalization.Get (LK.FbMessageInvite), null, new List<object> () { "app_non_users" }, null, null,
            "Invite", ScriptLocalization.Get (LK.FbMessageInviteTitle), OnInvitesSent);
    }

    public void SendInvites (string title, string message, List<string> ids) {
        FB.AppRequest (message, ids, null, null, null, "Invite", title, OnInvitesSent);
    }

    void OnInvitesSent (IAppRequestResult result) {
        Debug.Log ("Fb invites " + (RequestFailed (result) ? "not sent" : "sent " + result.RequestID));
    }

    /// <summary>
    /// The asked friends get a life request on the social server as well, which also marks them asked.
    /// </summary>
    public void AskForLife (string title, string message, List<string> ids) {
        FB.AppRequest (message, ids, null, null, null, "AskLife", title, OnAskedForLife);
    }

    void OnAskedForLife (IAppRequestResult result) {
        if (RequestFailed (result)) {
            return;
        }
        if (SocialServer.Instance != null) {
            SocialServer.Instance.SendRequestMass (new List<string> (result.To), SocialTypes.Fb, SocialRequest.Request);
        }
    }

    /// <summary>
    /// ApprovedLife carries the ids the lives went to, so the mail box approves their requests on the server.
    /// </summary>
    public void ApproveLife (string title, string message, List<string> ids) {
        FB.AppRequest (message, ids, null, null, null, "SendLife", title, OnLifeApproved);
    }

    void OnLifeApproved (IAppRequestResult result) {
        if (RequestFailed (result)) {
            return;
        }
        Messenger.Broadcast<List<string>> (FbEvents.ApprovedLife.ToString (), new List<string> (result.To));
    }

    static bool RequestFailed (IAppRequestResult result) {
        if (result == null || result.Cancelled || !string.IsNullOrEmpty (result.Error)) {
            Debug.Log ("Fb request failed " + (result != null ? result.Error : null));
            return true;
        }
        return false;
    }

    /// <summary>
    /// One page of users as the Graph API sends it.
    /// </summary>
    class FbUsersPage {
        public List<FbUser> data;
    }
}
