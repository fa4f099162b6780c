/*
 * Renders one mailbox request from a SocialRequestsView and reacts to taps. CloudEvent items hide
 * the check background and the avatar. Other types show a name, check mark and avatar, falling
 * back to DefaultAvatar. Tapping a CloudEvent closes the MailBox window; tapping anything else
 * flips its checked flag and hands it to the IReciveRequestItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SelriRex;

public class UIRequestItem : MonoBehaviour, IDoLogic {
	
	public List<GameObject> ViewByType;
	public GameObject CheckIcon;
	public GameObject CheckBg;
	public UITexture FriendImage;
	public UILabel FriendName;
	public Texture2D DefaultAvatar;
	public Texture2D EventImage;
	
	public IReciveRequestItem Reciver;
	
	UIWindowMailBox.SocialRequestsView _curSocReq;
	public int PriorityOrder = 2;
	public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }
	
	void OnEnable()
	{
	}
	
	void OnDisable()
	{
	}
	
	public void SetView(UIWindowMailBox.SocialRequestsView friend)
	{
		_curSocReq = friend;
		UpdateView();
	}
	
	void UpdateView()
	{
		
		// Until SetView supplies a request, redraws do nothing.
		if(_curSocReq == null)
		{
			return;
		}
		
		if(_curSocReq.Type == UIWindowMailBox.SocialRequestTypes.CloudEvent)
		{
			if(CheckIcon != null)
			{
				NGUITools.SetActive(CheckBg, false);
			}
			if(FriendImage != null)
			{
				NGUITools.SetActive(FriendImage.gameObject, false);
			}

			// ViewByType is indexed by the request type's numeric value: for a type value of 2,
			// only ViewByType[2] is active, and a type past the end of the list shows none.
			for (var i = 0; i < ViewByType.Count; i++) 
			{
				var el = ViewByType[i];
				NGUITools.SetActive(el, i == (int) _curSocReq.Type);
			}

		}
		else
		{
			FriendName.text = _curSocReq.Name;
			
			if(CheckIcon != null)
			{
				NGUITools.SetActive(CheckIcon, _curSocReq.IsChecked);
			}
			
			Texture2D avatar = PicCacheDownloader.Instance.GetAvatarImage(_curSocReq.Url);
			if(avatar == null)
			{
				avatar = DefaultAvatar;
			}
			
			for (var i = 0; i < ViewByType.Count; i++) 
			{
				var el = ViewByType[i];
				NGUITools.SetActive(el, i == (int) _curSocReq.Type);
			}
			
			FriendImage.mainTexture = avatar;
		}
	}
	
	
	public void SetCheck(bool state)
	{
		// SetView must have been called before SetCheck or DoLogic, which use _curSocReq directly.
		_curSocReq.IsChecked = state;
		UpdateView();
	}
	
	public void DoLogic()
	{
		
		if(_curSocReq.Type == UIWindowMailBox.SocialRequestTypes.CloudEvent)
		{
			// A CloudEvent is neither toggled nor passed to Reciver.
			WindowManager.instance.CloseWindow(WindowNames.MailBox);
			return;
		}
		
		_curSocReq.IsChecked = !_curSocReq.IsChecked;
		UpdateView();
		
		if(Reciver != null && _curSocReq != null)
		{
			Reciver.ProccesItem(_curSocReq);
		}
	}
}
