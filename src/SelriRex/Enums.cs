/*
 * Value sets for social login, requests, events and task state. SocialEvents, TaskState and
 * VkEvents start at 1, so a field left at 0 matches none of their members. The other enums here
 * start at 0.
 */
namespace SelriRex
{
	public enum FriendsOrderVK
	{
		hints,
		random,
		mobile,
		name
	}

	public enum NameSocial
	{
		VKontakte,
		FaceBook
	}

	public enum SignPositionAdd
	{
		BeforeString,
		AfterString
	}

	public enum SocialEvents
	{
		UpdateAllReqToMe = 1,
		UpdateAllReqToCollect,
		CollectRequest,
		UpdatePicByUrl,
		UpdateTaskToMail,
		DeleteTask
	}

	public enum SocialRequest
	{
		None,
		Invite,
		Request
	}

	public enum SocialTypes
	{
		None,
		Local,
		Vk,
		Fb
	}

	public enum TaskState
	{
		NotRunning = 1,
		Running,
		InBackground,
		Paused,
		Canceled,
		Complete
	}

	public enum VkEvents
	{
		SendRequestAnotherPlayer = 1,
		AvatarUpdate,
		VKLogIn,
		VKLogOut,
		VKResponce,
		VKError,
		VkJoinGroup,
		VkJoinFailGroup
	}
}
