/*
 * Shows Facebook friends in an NGUI wrap list so the player can check them and send invites or
 * life requests. Init hooks the wrap callback and the FbLogIn event. On activation or login,
 * CreateSortedViewList builds the list from FbController's invitable or app users, by ViewType,
 * leaving out anyone found in SocialServer's sent cache. GenerateViewAfterChangeCount then toggles
 * holders and scrolling and refills rows from _wrapReal, which keeps the last data row shown by
 * each wrap row. The send methods take checked entries out of the list and redraw.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class UIWindowAskFriendsFb : SimpleWindow
{
    public VkWindowViewType ViewType;
    public SelriRex.FriendItem[] FriendPlaceHolders;

    public bool AutoFindHoldersOnStart = true;
    /// <summary>
    /// Caps how many ids one send collects.
    /// </summary>
    public int LimitToSend = 50;


    /// <summary>
    /// Each wrap row holds this many holders, addressed as wrapIndex * CountPlaceHolders + slot, so
    /// FriendPlaceHolders must be in that order and long enough for every row.
    /// </summary>
    public int CountPlaceHolders = 2;
    private List<VkFriendView> _viewFriendList;
    public UIWrapContent WrapContent;

    public UIDragScrollView BgScroll;
    public GameObject IsLogin;

    public GameObject NotLogin;

    public GameObject NoFriendLabel;

    public GameObject CheckAllMark;

    private ConfigGame _config;

    private bool _allCheck;

    /// <summary>
    /// Ключ номер view. значение  - индекс реальный подменяемый.
    /// </summary>
    private readonly Dictionary<int, int> _wrapReal = new Dictionary<int, int>();

    protected override void Init()
    {
        _config = ConfigManager.GetConfig();
        if (WrapContent != null)
        {
            WrapContent.onInitializeItem += OnMoveWrapper;
            if (AutoFindHoldersOnStart)
            {
                // The holders become WrapContent's FriendItem children in hierarchy order,
                // replacing any inspector assignment.
                FriendPlaceHolders = WrapContent.gameObject.GetComponentsInChildren<SelriRex.FriendItem>();
            }
        }
        Messenger.AddListener(FbEvents.FbLogIn.ToString(), ToggleByLoginState);
    }

    protected override void Destroyed()
    {
        Messenger.RemoveListener(FbEvents.FbLogIn.ToString(), ToggleByLoginState);
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        ToggleByLoginState();
    }

    private void ToggleByLoginState()
    {
        // Login events arriving while the window is hidden are ignored; CutsomActivate runs this
        // again when the window opens.
        if (!IsActive)
        {
            return;
        }
        bool isLogin = Facebook.Unity.FB.IsLoggedIn;
        if (IsLogin != null)
        {
            NGUITools.SetActive(IsLogin, isLogin);
        }
        if (NotLogin != null)
        {
            NGUITools.SetActive(NotLogin, !isLogin);
        }

        if (isLogin)
        {
            ActivteIsLogin();
        }
    }

    private void ActivteIsLogin()
    {
        CreateSortedViewList();
        GenerateViewAfterChangeCount();
    }


    private void Debagus()
    {
        if (!Debug.isDebugBuild)
        {
            return;
        }
        if (FbController.Instance.CurInvitedUsers.Count < 60)
        {
            return;
        }
        foreach (var user in FbController.Instance.CurInvitedUsers)
        {
            Debug.Log(user);
        }
    }

    private void CreateSortedViewList()
    {
        // A new list is built on each call, so every entry starts unchecked; a ViewType other than
        // Invite or Request yields an empty list.
        _viewFriendList = new List<VkFriendView>();
        if (ViewType == VkWindowViewType.Invite)
        {
            Debug.Log("FbController.Instance.CurInvitedUsers " + FbController.Instance.CurInvitedUsers.Count);

            foreach (var vf in FbController.Instance.CurInvitedUsers)
            {
                if (CheckFriendReqIsSended(vf))
                {
                    continue;
                }
                _viewFriendList.Add(new VkFriendView(vf));
            }
        }
        if (ViewType == VkWindowViewType.Request)
        {
            foreach (var vf in FbController.Instance.CurAppUsers)
            {
                if (CheckFriendReqIsSended(vf))
                {
                    continue;
                }
                _viewFriendList.Add(new VkFriendView(vf));
            }
        }
        _viewFriendList.Sort(VkFriendView.SortByName);
    }

    /// <summary>
    /// Linear scan of the sent cache; it returns true for a Facebook entry whose user_socid matches
    /// friend.id.
    /// </summary>
    private bool CheckFriendReqIsSended(FbUser friend)
    {
        foreach (var req in SelriRex.SocialServer.Instance.CacheSended)
        {
            if (req.social_id == SelriRex.SocialTypes.Fb &&
                req.user_socid == friend.id)
            {
                return true;
            }
        }
        return false;
    }

    private void GenerateViewAfterChangeCount()
    {
        if (NoFriendLabel != null)
        {
            NGUITools.SetActive(NoFriendLabel, _viewFriendList.Count == 0);
        }
        Debug.Log("GenerateViewAfterChangeCount " + gameObject + " " + _viewFriendList.Count);
        // Scrolling is off when all entries fit in fewer holders than exist: with 4 holders, 3
        // friends turn it off and 4 turn it on.
        var turnOffScrolling = FriendPlaceHolders.Length - 1 >= _viewFriendList.Count;
        if (BgScroll != null)
        {
            var drag = BgScroll.GetComponent<UIDragScrollView>();
            if (drag != null)
            {
                drag.enabled = !turnOffScrolling;
            }
        }
        for (var i = 0; i < FriendPlaceHolders.Length; i++)
        {
            var fr = FriendPlaceHolders[i];
            // Holder i is visible only when the list has more than i entries.
            NGUITools.SetActive(fr.gameObject, _viewFriendList.Count > i);
            var drag = fr.GetComponent<UIDragScrollView>();
            if (drag != null)
            {
                drag.enabled = !turnOffScrolling;
            }
        }
        foreach (var keyPair in _wrapReal)
        {
            SetViewFrined(keyPair.Key, keyPair.Value);
        }
    }

    /// <summary>
    /// The mapping is recorded before the IsActive check, so rows moved while hidden are drawn on
    /// the next GenerateViewAfterChangeCount.
    /// </summary>
    private void OnMoveWrapper(GameObject go, int wrapIndex, int realIndex)
    {
        _wrapReal[wrapIndex] = realIndex;
        if (!IsActive)
        {
            return;
        }
        SetViewFrined(wrapIndex, realIndex);
    }


    public void CheckAll()
    {
        // Each call flips the state and applies it to every holder.
        _allCheck = !_allCheck;
        if (CheckAllMark != null)
        {
            NGUITools.SetActive(CheckAllMark, _allCheck);
        }
        foreach (var fp in FriendPlaceHolders)
        {
            fp.SetCheck(_allCheck);
        }
    }

    private void SetViewFrined(int wrapIndex, int realIndex)
    {
        //часть 1 Вычисляем реальный индекс в списке
        realIndex *= -1;

        if (_viewFriendList.Count == 0)
        {
            return;
        }
        for (int inviteNum = 0; inviteNum < CountPlaceHolders; inviteNum++)
        {
            int indexInList;
            if (realIndex >= 0)
            {
                indexInList = (realIndex * CountPlaceHolders + inviteNum)%
                              _viewFriendList.Count;
            }
            else
            {
                // Negative values count back from the end: realIndex 1 becomes -1, and |0| * 2
                // gives entries 5 - 0 - 1 = 4 and 5 - 1 - 1 = 3, so the list wraps cyclically and
                // the index stays within 0 to Count - 1.
                indexInList =
                    _viewFriendList.Count -
                    (Mathf.Abs(realIndex + 1)*CountPlaceHolders + inviteNum)%
                    _viewFriendList.Count - 1;
            }
            var nextViewSet = _viewFriendList[indexInList];
            FriendPlaceHolders[wrapIndex*CountPlaceHolders + inviteNum].SetView(nextViewSet);
        }
    }

    /// <summary>
    /// Takes checked ids in list order up to LimitToSend, then removes the first entry with each
    /// id; with 60 checked and a limit of 50, the first 50 go and the other 10 stay checked in the
    /// list.
    /// </summary>
    private List<string> CollectChecked()
    {
        var cheked = new List<string>();
        foreach (var vf in _viewFriendList)
        {
            if (vf.IsChecked)
            {
                cheked.Add(vf.Id);
                if (cheked.Count >= LimitToSend)
                {
                    break;
                }
            }
        }
        foreach (var id in cheked)
        {
            for (int i = 0; i < _viewFriendList.Count; i++)
            {
                var vf = _viewFriendList[i];
                if (vf.Id == id)
                {
                    _viewFriendList.RemoveAt(i);
                    break;
                }
            }
        }
        return cheked;
    }

    public void SendInviteToChecked()
    {
        // Without FbWithCanvas, the parameterless SendInvites is called and nothing is collected,
        // logged or cached.
        if (!_config.FbWithCanvas)
        {
            FbController.Instance.SendInvites();
            return;
        }
        var collectChecked = CollectChecked();
        if (collectChecked.Count > 0)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.SendInvites.ToString(),
                new Dictionary<string, string> {{"count", collectChecked.Count.ToString()}, {"plat", "fb"}});
            FbController.Instance.SendInvites(ScriptLocalization.Get(LK.FbMessageInviteTitle),
                ScriptLocalization.Get(LK.FbMessageInvite), collectChecked);
            GenerateViewAfterChangeCount();
        }
        // The collected ids go to ManualAddToReqCache as Facebook invites even when the list is
        // empty.
        SelriRex.SocialServer.Instance.ManualAddToReqCache(collectChecked,
            SelriRex.SocialTypes.Fb, SelriRex.SocialRequest.Invite);
    }

    public void SendRequestToChecked()
    {
        Debug.Log("SendRequestToChecked");
        // Same flow as invites, but through AskForLife and without the ManualAddToReqCache step.
        var collectChecked = CollectChecked();
        if (collectChecked.Count > 0)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.AskMailHp.ToString(),
                new Dictionary<string, string> {{"count", collectChecked.Count.ToString()}, {"plat", "fb"}});
            FbController.Instance.AskForLife(ScriptLocalization.Get(LK.FbMessageAskLifeTitle),
                ScriptLocalization.Get(LK.FbMessageAskLife), collectChecked);
            GenerateViewAfterChangeCount();
        }
    }
}
