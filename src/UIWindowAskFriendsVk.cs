/*
 * Defines VkFriendView, the list entry that both friend windows use, built from an FbUser, and a
 * VK variant of the friend window. The window shares the Facebook window's wrap-list layout:
 * holders sit in rows of CountPlaceHolders, _wrapReal keeps the last data row of each wrap row,
 * and it uses the same cyclic index mapping. Entries are handled one at a time: each holder gets
 * this window as its Reciver, and ProccesItem logs one analytics event, drops the entry and
 * redraws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VkFriendView
{
    public string Id;
    public string Name;
    public string Url;
    /// <summary>
    /// Starts false; CollectChecked in the Facebook window reads it to pick ids to send.
    /// </summary>
    public bool IsChecked;

    public VkFriendView(FbUser vf)
    {
        // The id is stored as a string, and the Facebook window compares these strings when
        // removing sent entries.
        Id = vf.id.ToString();
        Name = vf.name;
        // Reads picture.data.url directly, so an FbUser without picture data throws a
        // NullReferenceException here.
        Url = vf.picture.data.url;
        IsChecked = false;
    }

    public static int SortByName(VkFriendView a, VkFriendView b)
    {
        // The comparison is ordinal and case-sensitive by character code, so "Zoe" sorts before
        // "adam" ('Z' is 90, 'a' is 97), and a null name sorts first.
        return string.CompareOrdinal(a.Name, b.Name);
    }

    public override string ToString()
    {
        return string.Format("id {0} name {1} url {2} ch {3}", Id, Name, Url, IsChecked);
    }
}

public class UIWindowAskFriendsVk : SimpleWindow, IReciveFriend
{
    public SelriRex.FriendItem[] FriendPlaceHolders;

    public bool AutoFindHoldersOnStart = true;

    public int CountPlaceHolders = 2;
    private List<VkFriendView> _viewFriendList;
    public UIWrapContent WrapContent;

    public UIDragScrollView BgScroll;
    public GameObject IsLogin;

    public GameObject NotLogin;

    public VkWindowViewType ViewType;

    public GameObject NoFriendLabel;

    /// <summary>
    /// Ключ номер view. значение  - индекс реальный подменяемый.
    /// </summary>
    private readonly Dictionary<int, int> _wrapReal = new Dictionary<int, int>();

    protected override void Init()
    {
        WrapContent.onInitializeItem += OnMoveWrapper;
        if (AutoFindHoldersOnStart)
        {
            FriendPlaceHolders = WrapContent.gameObject.GetComponentsInChildren<SelriRex.FriendItem>();
            foreach (var holder in FriendPlaceHolders)
            {
                // Each holder is given this window as its IReciveFriend receiver.
                holder.Reciver = this;
            }
        }
        Messenger.AddListener(SelriRex.VkEvents.VKLogIn.ToString(), ToggleByLoginState);
    }

    protected override void Destroyed()
    {
        Messenger.RemoveListener(SelriRex.VkEvents.VKLogIn.ToString(), ToggleByLoginState);
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        ToggleByLoginState();
    }

    private void ToggleByLoginState()
    {
        if (!IsActive)
        {
            return;
        }
        var isLogin = false;
        NGUITools.SetActive(IsLogin, isLogin);
        NGUITools.SetActive(NotLogin, !isLogin);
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

    private void GenerateViewAfterChangeCount()
    {
        NGUITools.SetActive(NoFriendLabel, _viewFriendList.Count == 0);
        // Same rule as the Facebook window: scrolling is off when the entries number at most one
        // fewer than the holders.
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

    private void CreateSortedViewList()
    {
    }

    private void OnMoveWrapper(GameObject go, int wrapIndex, int realIndex)
    {
        _wrapReal[wrapIndex] = realIndex;
        if (!IsActive)
        {
            return;
        }
        SetViewFrined(wrapIndex, realIndex);
    }

    private void SetViewFrined(int wrapIndex, int realIndex)
    {
        if (_viewFriendList.Count == 0)
        {
            return;
        }
        // Same mapping as the Facebook window: with 2 slots and 5 entries, realIndex -3 shows
        // entries 1 and 2 and realIndex 1 shows 4 and 3; the empty check runs before the negation.
        realIndex *= -1;
        for (int inviteNum = 0; inviteNum < CountPlaceHolders; inviteNum++)
        {
            int indexInList;
            if (realIndex >= 0)
            {
                indexInList = (realIndex*CountPlaceHolders + inviteNum)%_viewFriendList.Count;
            }
            else
            {
                indexInList =
                    _viewFriendList.Count -
                    (Mathf.Abs(realIndex + 1)*CountPlaceHolders + inviteNum)%_viewFriendList.Count - 1;
            }
            var nextViewSet = _viewFriendList[indexInList];
            FriendPlaceHolders[wrapIndex*CountPlaceHolders + inviteNum].SetView(nextViewSet);
        }
    }

    public void SendInviteToChecked()
    {
        foreach (var vf in _viewFriendList)
        {
            if (vf.IsChecked)
            {
            }
        }
    }

    public void SendRequestToChecked()
    {
        foreach (var vf in _viewFriendList)
        {
            if (vf.IsChecked)
            {
            }
        }
    }

    public virtual void ProccesItem(VkFriendView friendView)
    {
        // The event is SendInvites for Invite views and AskMailHp otherwise, always with count
        // "1".
        AnalyticController.Instance.LogEvent(
            ViewType == VkWindowViewType.Invite ? AnalyticEvents.SendInvites.ToString() : AnalyticEvents.AskMailHp.ToString(),
            new Dictionary<string, string>() { { "count", 1.ToString() }, { "plat", "vk" } });
        // List.Remove matches by reference, since VkFriendView does not override Equals, so the
        // argument must be the instance held in the list.
        _viewFriendList.Remove(friendView);
        GenerateViewAfterChangeCount();
    }
}
