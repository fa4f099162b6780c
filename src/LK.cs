/// <summary>
/// Holds named text keys as static string fields, grouped by screen or feature, so other code can
/// refer to a field instead of typing the key. The fields are neither const nor readonly, so any
/// code can reassign them at runtime. Values ending in an underscore are prefixes, the part that
/// comes before a suffix such as an index.
/// </summary>
public static class LK
{

	// common
	public static string LevelNumberInPopUp = "LevelNumberInPopUp";
	/// <summary>
	/// Prefix form: a full key is this text followed by a suffix, for example "Chapter_" followed
	/// by "3" gives "Chapter_3".
	/// </summary>
	public static string ChapterTitle = "Chapter_";

	public static string SupportMessage = "SupportMessage";
	/// <summary>
	/// The stored text is spelled differently from the field name. Only the text is the key, so
	/// renaming the field changes nothing, while editing the value changes the key.
	/// </summary>
	public static string MailTitle = "MaitTitle";
	public static string MailTitleRatAppBad = "MailTitleRatAppBad";

	public static string BuyTransactionStart = "BuyTransactionStart";
	public static string BuyTransactionFaild = "BuyTransactionFaild";
	public static string BuyTransactionComplite = "BuyTransactionComplite";
		
	/// <summary>
	/// The value reads "OfflineDaysPrefix_", not the field name, so searching key data by the field
	/// name will not find it.
	/// </summary>
	public static string OfflineDaysInRowPrefix = "OfflineDaysPrefix_";
	public static string OfflineRewardNamePrefix = "OfflineRewardNamePrefix_";

	public static string BuySkillTitlePrefix = "BuySkillTitlePrefix_";
	public static string BuySkillDescPrefix = "BuySkillDescPrefix_";

	public static string BuyBusterTitlePrefix = "BuyBusterTitlePrefix_";
	public static string BuyBusterDescPrefix = "BuyBusterDescPrefix_";

	/// <summary>
	/// The value's prefix "ShopItem_" shares no word with the field name. Keep the value as is when
	/// renaming the field.
	/// </summary>
	public static string BuyCandyNamePrefix = "ShopItem_";

	public static string VersionInOption = "VersionInOption";

	public static string VkMessageInvite = "VkMessageInvite";
	public static string VkMessageRequest = "VkMessageRequest";

	public static string FbMessageInvite = "FbMessageInvite";
	public static string FbMessageInviteTitle = "FbMessageInviteTitle";

	public static string FbMessageAskLife = "FbMessageAskLife";
	public static string FbMessageAskLifeTitle = "FbMessageAskLifeTitle";

	public static string FbMessageSendLife = "FbMessageSendLife";
	public static string FbMessageSendLifeTitle = "FbMessageSendLifeTitle";

	public static string LevelSelectTaskPrefix = "LevelSelectTask_";

	// Local pushes
	public static string LifeRestorePush = "LifeRestorePush";
	public static string PlayWithMePush = "PlayWithMePush";
	public static string DailyRewardPush = "DailyRewardPush";


	public static string TutorialWindowHelpDesckPrefix = "TutorialWindowDesc_";
	public static string TutorialWindowHelpReturn = "TutorialWindowButtonReturn";


	public static string VkInfoDescription = "VkInfoDescription";
	public static string PushMessagePrefix = "PushMessage_";

	/// <summary>
	/// Despite their field names, both price fields hold prefixes: their values end in an
	/// underscore.
	/// </summary>
	public static string DefaultPrice = "SaleDefaultPrice_";
	public static string SalePrice = "SaleSalePrice_";

	public static string StopAndGetReward = "StopAndGetReward";

	public static string WheelFortuenSelect = "WheelFortuenSelect";
	public static string WheelFortuenForFree = "WheelFortuenForFree";
	public static string TimeToFreeTurn = "TimeToFreeTurn";
	public static string SkillSaleText = "SkillSaleText";

	/// <summary>
	/// These two values start with "WheelF", which the field names lack.
	/// </summary>
	public static string YouGotTurns = "WheelFYouGotTurns";
	public static string NeedInternetConnection = "WheelFNeedInternetConnection";

	public static string OfflineDaysEnter = "OfflineDaysEnter";

	public static string WheelFortuenChoose = "WheelFortuenChoose";

	public static string BuySkin = "BuySkin";
	/// <summary>
	/// The skin sale keys store text unrelated to their field names. Keep the values when renaming.
	/// </summary>
	public static string SkinSaleOldPrice = "MashaDressPackOldPrice";
	public static string SkinSalePercent = "MashaDressPackSale";

	public static string MailTextFieldDefaultDescription = "MailSendLetterText";

	public static string LevelTreasureWin = "TravelWinTitle";
	public static string LevelSelectTreasure = "LevelSelectTreasureTitle";
	

	// Local Message
	public static string LocalPushesTitle = "LocalPushesTitle";

	//	 Cloud Adventure
	public static string CloudAdventuresChapterName = "CloudAdventuresChapterName";
	public static string CloudAdventuresTimerDays = "CloudAdventuresTimerDays";
	public static string CloudAdventuresTimerHours = "CloudAdventuresTimerHours";
	public static string CloudAdventuresTimerMinutes = "CloudAdventuresTimerMinutes";
	public static string CloudAdventuresLosePopUpDescription = "CloudAdventuresLosePopUpDescription";
	public static string ExitFromLevel = "ExitFromLevel";

	// Stickers
	public static string StickerCollectionName_ = "StickerCollectionName_";
	public static string StickerCollectionDesc_ = "StickerCollectionDesc_";
	public static string StickersUnlock = "StickersUnlock";
	public static string Collected = "Collected";
	public static string Undefined = "Undefined";

	// MetaGameTask
	public static string MetaGameDescriptionPrefix = "MetaGameTaskDescription_";
	public static string MetaGameNotifyDescription = "MetaGameNotifyDescription_";

	// Reward for completed meta game window
	public static string RewardWindowDesc1 = "RewardWindowDesc1";
	public static string RewardWindowDesc2 = "RewardWindowDesc2";
	/// <summary>
	/// Desc3 and Desc4 are spelled "Rewerd" in their values while Desc1 and Desc2 are not, so the
	/// four keys do not share one exact prefix.
	/// </summary>
	public static string RewardWindowDesc3 = "RewerdWindowDesc3";
	public static string RewardWindowDesc4 = "RewerdWindowDesc4";
	
}
