using System.Collections.Generic;
using System.Linq;
using SelriRex;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The social side: the persistent social singletons (the social server client with its shipped config
    /// from Resources "SocialServerConfig", the Facebook controller, the friends' levels cache, the VK part of
    /// MixSocial), the Facebook login window with the first login's bonus, the login toggles, the friends window
    /// that asks lives and invites (also from the need-hearts window), the players' top and the mailbox's
    /// request rows and collect button, with the buttons on the UI root that open them.
    /// </summary>
    public static class SocialWindows
    {
        /// <summary>The name of the window that WindowNames has no member for.</summary>
        public const string FirstSocialLogin = "FirstSocialLogin";

        public static void Build(Transform popups)
        {
            Singletons();
            var ui = popups.parent;

            var login = Player.Build.Window<UIWindowFbLogin>(popups, WindowNames.FbLogin, 3);
            login.LoginTrue.SetActive(false);
            login.LoginFalse.SetActive(false);
            Player.Build.Button(login.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            Opener(ui, "ButtonFbLogin", login);
            // A login that went through offers the first login's bonus, paid once when its window closes.
            var first = Player.Build.Window<UIWindowFirstSocialLogin>(popups, WindowNames.None, 3, w => w.WindowNameString = FirstSocialLogin);
            Player.Build.Button(first.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            Opener(login.LoginTrue.transform, "ButtonOk", first);
            // The logout button shows while logged in to Facebook; the social toggle shows either side.
            var toggle = Player.Build.Child<UIFbToggle>(ui, "FbToggle");
            Player.Build.Button(toggle.ObjectOnLogIn.transform, "ButtonFbLogout", typeof(SelriRex.UI.UIButtonFbLogout));
            var social = Player.Build.Child<UISocialLoginToggle>(ui, "SocialToggle");
            Mark(social.ObjectOnLogIn);
            Mark(social.ObjectOnLogOff);

            var friends = Player.Build.Window<UIWindowAskFriendsFb>(popups, WindowNames.AskFriends, 2, w =>
            {
                w.ViewType = VkWindowViewType.Request;
                // The list and its buttons show while logged in; the friend rows as many as there are friends.
                w.IsLogin = Player.Build.Obj("IsLogin", w.transform);
                w.NotLogin = Player.Build.Obj("NotLogin", w.transform);
                w.WrapContent = Player.Build.Child<UIWrapContent>(w.IsLogin.transform, "Friends");
                for (int row = 0; row < 3; row++)
                {
                    var line = Player.Build.Obj("Row" + row, w.WrapContent.transform);
                    for (int i = 0; i < w.CountPlaceHolders; i++)
                        Mark(Player.Build.Button(line.transform, "Friend" + i, typeof(FriendItem)).GetComponent<FriendItem>().CheckIcon);
                }
            });
            Player.Build.Button(friends.IsLogin.transform, "ButtonCheckAll", friends, "CheckAll");
            Player.Build.Button(friends.IsLogin.transform, "ButtonSend", friends, "SendRequestToChecked");
            Player.Build.Button(friends.transform, "ButtonInvite", friends, "SendInviteToChecked");
            Player.Build.Button(friends.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            Opener(friends.NotLogin.transform, "ButtonFbLogin", login);
            // The map's friends button: the friends while logged in, else the login.
            var open = Player.Build.Button(ui, "ButtonFriends", typeof(UIButtonOpenSocWindow)).GetComponent<UIButtonOpenSocWindow>();
            open.WinIfFbLogin = WindowNames.AskFriends;
            open.NotLogin = WindowNames.FbLogin;
            // Out of lives: the friends are asked for some while logged in.
            var hearts = popups.GetComponentsInChildren<UIWindowNeedHearts>(true).FirstOrDefault();
            if (hearts != null)
            {
                hearts.FbWindowNameOpen = WindowNames.AskFriends;
                Player.Build.Button(hearts.IsLogin.transform, "ButtonAskFriends", hearts, "AskFriendsForHp");
                Opener(hearts.IsNotLogin.transform, "ButtonFbLogin", login);
            }

            var top = Player.Build.Window<UIWindowTop>(popups, WindowNames.TopWindow, 2, w =>
            {
                w.WrapContent = Player.Build.Child<UIWrapContent>(w.transform, "Users");
                Player.Build.Many<UserTopController>(w.WrapContent.transform, "User", 5);
            });
            Player.Build.Button(top.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            Player.Build.Button(ui, "ButtonTop", typeof(UIEcButtonOpenWindow))
                .GetComponent<UIEcButtonOpenWindow>().WindowToActivate = WindowNames.TopWindow;

            // The mailbox (built with the menu) collects and sends the lives of its checked requests: a row a
            // request, showing the friend and whether the life is to send (Approve) or to collect (Collect).
            var mail = popups.GetComponentsInChildren<UIWindowMailBox>(true).FirstOrDefault();
            if (mail != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    var row = Player.Build.Button(mail.WrapContent.transform, "Request" + i, typeof(UIRequestItem));
                    var item = row.GetComponent<UIRequestItem>();
                    Mark(item.CheckIcon);
                    item.ViewByType = new List<GameObject>
                    {
                        Mark(Player.Build.Obj("Approve", row.transform)), Mark(Player.Build.Obj("Collect", row.transform))
                    };
                    row.SetActive(false);
                }
                Player.Build.Button(mail.transform, "ButtonCollect", mail, "Collect");
                Player.Build.Button(mail.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
                var full = Player.Build.Window<SimpleWindow>(popups, WindowNames.MailBoxMaxLife, 3);
                Player.Build.Button(full.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
            }

            Cloud(popups);
        }

        /// <summary>The cloud save window, opened by the admin buttons; its save and load are the controller's.</summary>
        public static void Cloud(Transform popups)
        {
            var cloud = Player.Build.Window<UIWindowCloud>(popups, WindowNames.CloudSave, 3);
            Player.Build.Button(cloud.transform, "ButtonSave", cloud, "Save");
            Player.Build.Button(cloud.transform, "ButtonLoad", cloud, "Load");
            Player.Build.Button(cloud.transform, "ButtonClose", typeof(UIEcButtonCloseParentWindow));
        }

        /// <summary>
        /// Roots kept across scene loads, woken at once: the social server client registers the device on
        /// its first start, the Facebook controller shows a kept login. A later scene's copies go away by themselves.
        /// </summary>
        private static void Singletons()
        {
            var root = Player.Build.Obj("Social");
            Player.Build.Add<SocialServer>(Player.Build.Obj("SocialServer", root.transform),
                s => s.Config = Resources.Load<SocialServerConfig>("SocialServerConfig"));
            // After the server client, whose saved token the kept login registers with.
            Player.Build.Add<FbController>(Player.Build.Obj("FbController", root.transform));
            Player.Build.Add<SocialCacheData>(Player.Build.Obj("SocialCacheData", root.transform), c => c.TimeBetweenChecks = 60 * 60);
            Player.Build.Add<MixSocial>(Player.Build.Obj("MixSocial", root.transform));
            Player.Build.Add<CloudSaveLoadController>(Player.Build.Obj("CloudSaveLoadController", root.transform));
            root.SetActive(true);
        }

        /// <summary>A sprite named after the object, so that the console shows while it is on.</summary>
        private static GameObject Mark(GameObject go)
        {
            go.AddComponent<UISprite>().spriteName = go.name;
            return go;
        }

        /// <summary>A button on the UI root that opens the window.</summary>
        private static void Opener(Transform ui, string name, SimpleWindow window)
        {
            var go = Player.Build.Button(ui, name, typeof(UIEventTriggerEc));
            go.GetComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(window, "ActivateThis", true));
        }
    }
}
