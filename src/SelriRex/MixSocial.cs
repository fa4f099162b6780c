using System.Collections.Generic;

namespace SelriRex
{
	/// <summary>
	/// The part of MixSocial that follows a VK login: the VK player saved under SK.VkCurUser is linked to
	/// this device's user on the social server, and the VK friends who play (SK.VkFriendsAppJson) become its
	/// friends there. Nothing is sent while no VK player is saved.
	/// </summary>
	public partial class MixSocial
	{
		void VkLogin()
		{
			var user = SerializeProxy.DeserializeObject<FbUser>(Eprefs.GetString(SK.VkCurUser, string.Empty));
			if (user == null || string.IsNullOrEmpty(user.id) || SocialServer.Instance == null)
			{
				return;
			}
			SocialServer.Instance.RegisterOnServer(SocialTypes.Vk, user.id);
			var friends = SerializeProxy.DeserializeObject<List<FbUser>>(Eprefs.GetString(SK.VkFriendsAppJson, string.Empty));
			if (friends != null && friends.Count > 0)
			{
				SocialServer.Instance.RegisterAppFriends(friends, SocialTypes.Vk);
			}
		}
	}
}
