/*
 * Mailbox window that lists social requests and meta-game mails. Opening it draws the meta-game
 * mails into MetaGameMail placeholders and asks SocialServer for requests. The server's update
 * events rebuild _curReqs from its collect and approve lists, and UpdateView fills the
 * UIRequestItem rows. Collect walks the checked requests, caps collected lives at the maximum, and
 * sends approvals either to the server directly or, for Facebook requests, through FbController,
 * whose ApprovedLife event then approves the held requests. Listeners live from Init to Destroyed,
 * so events also arrive while the window is closed; UpdateRequests ignores them then.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SelriRex;

public class UIWindowMailBox : SimpleWindow, IReciveRequestItem
{
    #region Request variables
    public GameObject NothingRequests;
    public GameObject HasRequests;
    /// <summary>
    /// Rebuilt by UpdateRequests; row i of _requestItems shows entry i.
    /// </summary>
    public List<SocialRequestsView> _curReqs;
    private bool _allCheck = false;
    public GameObject CheckAllMark;
    public int CountPlaceHolders = 1;
    public UIWrapContent WrapContent;
    public int MinCountPhToDisable = 5;
    private Dictionary<int,int> _wrapReal = new Dictionary<int, int>();
    public UIDragScrollView BgScroll;
    #endregion

    /// <summary>
    /// Meta-game mails; SetViewRequest draws one per placeholder, in list order.
    /// </summary>
    public List<MetaGame> _curGames;

    public MetaGameMail[] _requestsPlaceHolders = null;
    private UIRequestItem[] _requestItems;

    public UIPanel ScrollPanel;
    private Vector3 _defaultPosWrapper;
    /// <summary>
    /// Facebook approve requests that Collect passed to FbController, held until the ApprovedLife
    /// event sends their Ids to the server.
    /// </summary>
    private List<UIWindowMailBox.SocialRequestsView> _tempFbRequests = new List<UIWindowMailBox.SocialRequestsView>();




    #region unity
    [Serializable]
	public class SocialRequestsView
	{
		public int Id;
		public string Name;
		public string Url;
		public SocialRequestTypes Type;
		public bool IsChecked;
        public string UserSocId = null;
        public SocialTypes SocId;

        /// <summary>
        /// Name and Url are set only for Facebook requests whose sender FbController knows, so any
        /// other request keeps a null Name.
        /// </summary>
        public SocialRequestsView(SocialRequests sr, SocialRequestTypes type)
		{
			Type = type;
		    Id = sr.id;
            IsChecked = false;
            UserSocId = sr.user_socid;
		    SocId = sr.social_id;
            // A Facebook friend's name and picture come from FbController's lists.
            if (SocId == SocialTypes.Fb)
            {
                string[] nameAndPhoto = FbController.Instance.NameAndPhotoByID(UserSocId);
                if (nameAndPhoto != null)
                {
                    Name = nameAndPhoto[0];
                    Url = nameAndPhoto[1];
                }
            }
		}

		public override string ToString()
		{
			return String.Format("Id {0} n {1} t {2}", Id, Name, Type);
        }
	}

	public enum SocialRequestTypes
	{
		Approve,
		Collect,
        CloudEvent
	}

    #endregion

    protected override void Init()
    {
        base.Init();
        _defaultPosWrapper = ScrollPanel.transform.localPosition;
        // Without the includeInactive flag only active MetaGameMail placeholders are collected,
        // while _requestItems takes inactive rows too.
        _requestsPlaceHolders = WrapContent.gameObject.GetComponentsInChildren<MetaGameMail>();
        _requestItems = WrapContent.gameObject.GetComponentsInChildren<UIRequestItem>(true);

        // These listeners are removed in Destroyed, so they stay subscribed for the object's whole
        // life.
        Messenger.AddListener(SocialEvents.UpdateAllReqToMe.ToString(), UpdateRequests);
        Messenger.AddListener(SocialEvents.UpdateAllReqToCollect.ToString(), UpdateRequests);
        Messenger.AddListener<MetaGame>(SocialEvents.DeleteTask.ToString(), DeleteGame);
        Messenger.AddListener(SocialEvents.CollectRequest.ToString(), HpCollect);
        Messenger.AddListener<List<string>>(FbEvents.ApprovedLife.ToString(), SendedApproveFb);
    }

    private void HpCollect()
    {
        // Each CollectRequest event adds one life.
        CurrencyController.Instance.Hp += 1;
    }

    void Start()
    {
    }


    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener(SocialEvents.UpdateAllReqToMe.ToString(), UpdateRequests);
        Messenger.RemoveListener(SocialEvents.UpdateAllReqToCollect.ToString(), UpdateRequests);
        Messenger.RemoveListener<MetaGame>(SocialEvents.DeleteTask.ToString(), DeleteGame);
        Messenger.RemoveListener(SocialEvents.CollectRequest.ToString(), HpCollect);
        Messenger.RemoveListener<List<string>>(FbEvents.ApprovedLife.ToString(), SendedApproveFb);
    }

    protected override void CutsomActivate()
    {
        SetViewRequest();
        // The server's answers bring the requests to the rows through UpdateRequests.
        SocialServer.Instance.GetAllReqToMe();
        SocialServer.Instance.GetAllMyApprovedReq();
    }

    void UpdateRequests()
    {
        if (!IsActive)
        {
            return;
        }
		// Collect requests are added before approve requests, so they take the top rows.
		_curReqs = new List<SocialRequestsView>();
        if (SocialServer.Instance.AllReqToCollect != null )
        {
            foreach (SocialRequests sr in SocialServer.Instance.AllReqToCollect)
            {
                SocialRequestsView view = new SocialRequestsView(sr, SocialRequestTypes.Collect);
                // A request from no known friend has no name and is skipped.
                if (string.IsNullOrEmpty(view.Name))
                {
                    continue;
                }
                _curReqs.Add(view);
            }
        }
        if (SocialServer.Instance.AllReqToMe != null)
        {
            foreach (SocialRequests sr in SocialServer.Instance.AllReqToMe)
            {
                SocialRequestsView view = new SocialRequestsView(sr, SocialRequestTypes.Approve);
                if (string.IsNullOrEmpty(view.Name))
                {
                    continue;
                }
                _curReqs.Add(view);
            }
        }
        // The meta-game mails share the list, so it stays while either has entries.
        NGUITools.SetActive(HasRequests, _curReqs.Count > 0 || _curGames.Count > 0);
        NGUITools.SetActive(NothingRequests, _curReqs.Count == 0 && _curGames.Count == 0);
        UpdateView();
    }

    private void UpdateView()
    {
        // Example: with MinCountPhToDisable 5 and 3 requests, dragging is turned off and the panel
        // snaps back; with 6 requests it stays scrollable.
        bool disableScroll = MinCountPhToDisable >= _curReqs.Count;
        if (BgScroll != null)
        {
            UIDragScrollView scroll = BgScroll.GetComponent<UIDragScrollView>();
            if (scroll != null)
            {
                scroll.enabled = !disableScroll;
            }
        }
        if (disableScroll)
        {
            ScrollPanel.transform.localPosition = _defaultPosWrapper;
            // Setting clipOffset to the negated position keeps the panel's clip area matched to
            // its reset position.
            ScrollPanel.clipOffset = new Vector2(-_defaultPosWrapper.x, -_defaultPosWrapper.y);
        }
        for (int index = 0; index < _requestItems.Length; index++)
        {
            UIRequestItem item = _requestItems[index];
            // Placeholder i is shown only when request i exists, and then shows it.
            NGUITools.SetActive(item.gameObject, _curReqs.Count > index);
            if (_curReqs.Count > index)
            {
                // The row reports back to this window through Reciver.
                item.Reciver = this;
                item.SetView(_curReqs[index]);
            }
            UIDragScrollView scroll = item.GetComponent<UIDragScrollView>();
            if (scroll != null)
            {
                scroll.enabled = !disableScroll;
            }
        }
    }

    #region new
    private void SetViewRequest()
    {
        NGUITools.SetActive(HasRequests, _curGames.Count > 0 || _curReqs.Count > 0);
        NGUITools.SetActive(NothingRequests, _curGames.Count <= 0 && _curReqs.Count == 0);

        // All placeholders are hidden first, so rows left over from a longer list do not stay
        // visible.
        foreach (MetaGameMail game in _requestsPlaceHolders)
        {
            NGUITools.SetActive(game.gameObject, false);
        }

        if(_curGames.Count == 0)
        {
            return;
        }

        int consider2 = 0;
        foreach (MetaGame game in _curGames)
        {
            // Games beyond the placeholder count stay in the list but are not drawn; for example,
            // 4 games with 3 placeholders show only the first 3.
            if (consider2 < _requestsPlaceHolders.Length)
            {
                _requestsPlaceHolders[consider2].SetView(game);
                NGUITools.SetActive(_requestsPlaceHolders[consider2].gameObject, true);
            }
            consider2++;
        }
    }
    public void AddNewGame(MetaGame game)
    {
        _curGames.Add(game);
        // Listeners of UpdateTaskToMail learn that the mail's task list changed before the view is
        // redrawn.
        Messenger.Broadcast(SocialEvents.UpdateTaskToMail.ToString());
        SetViewRequest();
    }

    public void DeleteGame(MetaGame game)
    {
        // Also the DeleteTask listener; removing a game that is not in the list changes nothing
        // but still broadcasts and redraws.
        _curGames.Remove(game);
        Messenger.Broadcast(SocialEvents.UpdateTaskToMail.ToString());
        SetViewRequest();
    }
    #endregion

    public void Collect()
    {
        Debug.Log("Collect all");
        List<int> sendedIds = new List<int>(); 
        List<string> sendedFbIds = new List<string>();
        bool maxLifeReached = false;
        // collectedHp starts at 1, so the lives collected so far are always collectedHp - 1, which
        // is what the analytics event reports.
        int collectedHp = 1;
        // Walks from the end of the list, so later entries are checked first against the life cap.
        for (int index = _curReqs.Count - 1; index >= 0; index--)
        {
            SocialRequestsView req = _curReqs[index];
            if (!req.IsChecked)
            {
                continue;
            }
            if (req.Type == SocialRequestTypes.Collect)
            {
                // Example: Hp 3, MaxHp 5 and three checked collect requests: 1+3 and 2+3 pass and
                // are counted, 3+3 exceeds 5, so that request is skipped and maxLifeReached is
                // set; MaxHp - Hp requests get through.
                if (collectedHp + (int)CurrencyController.Instance.Hp > (int)CurrencyController.MaxHp())
                {
                    maxLifeReached = true;
                    continue;   
                }
                collectedHp++;
            }
            // Facebook approvals go out through FbController; every other request that reaches
            // this point, collect requests included, is approved on the server by Id.
            if (req.Type == SocialRequestTypes.Approve && req.SocId == SocialTypes.Fb)
            {
                sendedFbIds.Add(req.UserSocId);
                _tempFbRequests.Add(req);
            }
            else
            {
                Debug.Log(req);
                sendedIds.Add(req.Id);    
            }
        }
        if (collectedHp > 1)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.CollectMailHp.ToString(), new Dictionary<string, string>{{"count", (collectedHp-1).ToString()}});
        }
        if (sendedIds.Count > 0)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.SendMailHp.ToString(), new Dictionary<string, string> { { "count", sendedIds.Count.ToString() }, { "plat", "vk" } });
            SocialServer.Instance.MassApprove(sendedIds);
        }
        if (maxLifeReached)
        {
            // Opens the max-life window when any checked collect request was skipped for the cap.
            WindowManager.instance.OpenWindow(WindowNames.MailBoxMaxLife);
        }
        if (sendedFbIds.Count > 0)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.SendMailHp.ToString(), new Dictionary<string, string> { { "count", sendedFbIds.Count.ToString() }, { "plat", "fb" } });
            FbController.Instance.ApproveLife(ScriptLocalization.Get(LK.FbMessageSendLifeTitle), ScriptLocalization.Get(LK.FbMessageSendLife), sendedFbIds);
        }
    }

    public void SendedApproveFb(List<string> ids)
    {
        Debug.Log("Approve ids " + ids.ListToString("\n"));
        List<int> sendedIds = new List<int>();
        // The ids argument is only logged; every request held in _tempFbRequests is approved by
        // its Id.
        foreach (SocialRequestsView req in _tempFbRequests)
        {
            sendedIds.Add(req.Id);
        }
        SocialServer.Instance.MassApprove(sendedIds);
    }

    public void ProccesItem(SocialRequestsView fitem)
    {
        Debug.Log("aaaa " + fitem);
    }
}
