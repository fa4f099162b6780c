/*
 * Draws one friend entry from a VkFriendView, showing its name, check mark and avatar. Using the
 * entry toggles its checked flag and passes it to an IReciveFriend. While enabled, the entry
 * listens for UpdatePicByUrl, so a downloaded avatar replaces DefaultAvatar when its URL matches.
 * The same file holds part of MixSocial, a singleton that survives scene loads and subscribes to
 * VKLogIn.
 */
using UnityEngine;
using SelriRex;

namespace SelriRex 
{
	public class FriendItem : MonoBehaviour, IDoLogic {
		
		public UITexture FriendImage;
		public UILabel FriendName;
		public GameObject CheckIcon;
		public Texture2D DefaultAvatar;
		
		public IReciveFriend Reciver;
		
		VkFriendView _curView;
		public int PriorityOrder = 2;
		public int Priority { get { return PriorityOrder; } set { PriorityOrder = value; } }
		
		
		void OnEnable()
		{
			Messenger.AddListener<string>(SocialEvents.UpdatePicByUrl.ToString(), UpdateAvatar);
		}
		
		void OnDisable()
		{
			Messenger.RemoveListener<string>(SocialEvents.UpdatePicByUrl.ToString(), UpdateAvatar);
		}
		
		public void SetView(VkFriendView friend)
		{
			_curView = friend;
			UpdateView();
		}
		
		void UpdateView()
		{
			FriendName.text = _curView.Name;
			
			if(CheckIcon != null)
			{
				NGUITools.SetActive(CheckIcon, _curView.IsChecked);
			}
			
			// An avatar not yet in the cache comes back null, so DefaultAvatar is shown until an
			// UpdatePicByUrl event redraws the entry.
			Texture2D avatar = PicCacheDownloader.Instance.GetAvatarImage(_curView.Url);
			if(avatar == null)
			{
				avatar = DefaultAvatar;
			}
			
			FriendImage.mainTexture = avatar;
		}
		
		void UpdateAvatar(string url)
		{
			// Avatar events arrive for every URL; only the one matching this entry redraws it, and
			// none does before SetView.
			if(_curView == null || url != _curView.Url)
			{
				return;
			}
			
			UpdateView();
		}
		
		public void SetCheck(bool state)
		{
			// SetView must have been called first, since this method and DoLogic use _curView
			// directly.
			_curView.IsChecked = state;
			UpdateView();
		}
		
		public void DoLogic()
		{
			_curView.IsChecked = !_curView.IsChecked;
			UpdateView();
			
			if(Reciver != null && _curView != null)
			{
				Reciver.ProccesItem(_curView);
			}
		}
	}


	public partial class MixSocial : MonoBehaviour {

		public static MixSocial Instance;

		void Awake()
		{
			// The first instance is kept across scene loads and runs Init. Any later copy destroys
			// its whole GameObject, so only one VKLogIn subscription is made.
			if(Instance == null)
			{
				Instance = this;
				DontDestroyOnLoad(gameObject);
				Init();
			}
			else
			{
				Destroy(gameObject);
			}
			
		}

		void Init()
		{
			Messenger.AddListener(VkEvents.VKLogIn.ToString(), VkLogin);
		}

		void OnDestroy()
		{
			Messenger.RemoveListener(VkEvents.VKLogIn.ToString(), VkLogin);
		}
	}
}
