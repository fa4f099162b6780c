// Stand-in for the Facebook account on the device: who signs in, their friends, the login kept between runs, and the app requests sent (test hooks and settings of the Facebook SDK stand-in).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// No account by default, so login reports Cancelled. LogInAs names the account and opens its session. The
    /// setting FB_STANDIN_USER ("id:name") names the account, which a login signs in; FB_STANDIN_FRIENDS
    /// ("id:name,id:name") names friends who play the game and FB_STANDIN_INVITABLE friends to invite. The settings
    /// are read once, at the first FB.Init. As the SDK keeps its login on the device, a session is kept in the
    /// prefs until FB.LogOut, and the first FB.Init of a later run opens it again. FB.LogOut keeps the account, so
    /// a later login signs in again.
    /// </summary>
    public static class FacebookStandIn
    {
        public const string UserSetting = "FB_STANDIN_USER";
        public const string FriendsSetting = "FB_STANDIN_FRIENDS";
        public const string InvitableSetting = "FB_STANDIN_INVITABLE";
        /// <summary>The prefs key that keeps the signed-in account's id between runs.</summary>
        public const string SessionKey = "FacebookStandIn.Session";

        public class User
        {
            public string Id;
            public string Name;
        }

        public class SentRequest
        {
            public string RequestId;
            public string Message;
            public string Title;
            public string Data;
            public List<string> To;
        }

        public static User Account { get; private set; }
        public static readonly List<User> AppFriends = new List<User>();
        public static readonly List<User> InvitableFriends = new List<User>();
        /// <summary>Every app request (invite, life asked or sent), in order.</summary>
        public static readonly List<SentRequest> SentRequests = new List<SentRequest>();
        internal static bool LoggedIn { get; private set; }
        static bool _settingsRead;
        static int _lastRequestId;

        /// <summary>
        /// Makes userId the account on the device and opens its session; friends ("id:name") play the game.
        /// </summary>
        public static void LogInAs(string userId, string name, params string[] friends)
        {
            SetAccount(userId, name, friends);
            StartSession(null);
        }

        static void SetAccount(string userId, string name, string[] friends)
        {
            _settingsRead = true;
            Account = new User { Id = userId, Name = name };
            AppFriends.Clear();
            AppFriends.AddRange(friends.Select(Parse));
        }

        /// <summary>Friends ("id:name") who don't play yet: me/invitable_friends and the invite picker.</summary>
        public static void SetInvitableFriends(params string[] friends)
        {
            InvitableFriends.Clear();
            InvitableFriends.AddRange(friends.Select(Parse));
        }

        /// <summary>No account, no friends, nothing sent; the settings are not read again.</summary>
        public static void Reset()
        {
            _settingsRead = true;
            EndSession();
            Account = null;
            AppFriends.Clear();
            InvitableFriends.Clear();
            SentRequests.Clear();
        }

        internal static void EnsureSettings()
        {
            if (_settingsRead) return;
            _settingsRead = true;
            var user = Environment.GetEnvironmentVariable(UserSetting);
            if (string.IsNullOrEmpty(user)) return;
            var account = Parse(user);
            SetAccount(account.Id, account.Name, List(FriendsSetting));
            SetInvitableFriends(List(InvitableSetting));
            if (UnityEngine.PlayerPrefs.GetString(SessionKey) == account.Id) StartSession(null);
        }

        internal static void StartSession(IEnumerable<string> permissions)
        {
            LoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken
            {
                UserId = Account.Id,
                TokenString = "standin-token-" + Account.Id,
                Permissions = permissions == null ? new string[0] : permissions.ToArray()
            };
            UnityEngine.PlayerPrefs.SetString(SessionKey, Account.Id);
        }

        internal static void EndSession()
        {
            LoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            UnityEngine.PlayerPrefs.DeleteKey(SessionKey);
        }

        internal static SentRequest RecordRequest(string message, string title, string data, IEnumerable<string> to)
        {
            var ids = to == null ? new List<string>() : to.ToList();
            if (ids.Count == 0) ids = InvitableFriends.Select(f => f.Id).ToList();
            var sent = new SentRequest { RequestId = (++_lastRequestId).ToString(), Message = message, Title = title, Data = data, To = ids };
            SentRequests.Add(sent);
            UnityEngine.Debug.Log("[Facebook stand-in] app request " + sent.RequestId + " \"" + title + "\" to " + string.Join(",", ids));
            return sent;
        }

        static string[] List(string setting)
        {
            var value = Environment.GetEnvironmentVariable(setting) ?? string.Empty;
            return value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>"id:name"; without a colon the text is both.</summary>
        static User Parse(string text)
        {
            var parts = text.Trim().Split(new[] { ':' }, 2);
            return new User { Id = parts[0], Name = parts.Length > 1 ? parts[1] : parts[0] };
        }
    }
}
