/// <summary>
/// Central list of preference key strings, so that callers such as ShareAdminButtons share exact
/// names with Eprefs. Names ending in an underscore are prefixes that take an appended index:
/// LevelRemote + 5 gives "LevelRemote_5". The Friend keys contain the composite-format placeholders
/// {0} and {1}, and PathToSaveAvatars holds a path fragment rather than a key. The first group are
/// const and are compiled into callers. The rest are mutable static fields, which can be reassigned
/// at runtime and would then change every later lookup.
/// </summary>
public static class SK
{
    public const string LastServTime = "LastServTime";
    public const string DailyBonusRewardTime = "DailyBonusRewardTime";
    public const string DailyBonusToGrab = "DailyBonusToGrab";
    public const string DailyBonusCountGrab = "DailyBonusCountGrab";
    public const string RowDailyBonusToGrab = "RowDailyBonusToGrab";
    public const string TmpRowDailyBonusToGrab = "tmpRowDailyBonusToGrab";
    public const string RowDailyBonusCountGrab = "RowDailyBonusСountGrab";
    public const string DaysInRowStartTime = "DaysInRowStartTime";
    public const string WheelOfFortunePreix = "WheelOfFortune_Turns_";
    public const string WheelOfFortuneLastTurns1 = "WheelOfFortune_lastTurns_1";
    public const string WheelOfFortuneLastTurns2 = "WheelOfFortune_lastTurns_2";
    public const string MashaCurrentSkin = "MashaCurrentSkin";
    public const string MashaSkinBuyedPrefix = "MashaBuySkin_";
    public const string MashaSkinBuyedPack = "MashaBuyPack";
    public const string MashaSkinView = "MashaSkinView";
    public const string MoneyCount = "MoneyCount";
    public const string HpCount = "HpCount";
    public const string HpLastTime = "HpTime";
    public const string HpUnlimitedEnd = "HpUnlimEnd";
    public const string BusterCountPrefix = "Buster_";
    public const string BusterSlotPrefix = "BusterSlot_";
    public const string SkillCountPrefix = "Skill_";
    public const string MaxHpIncrease = "MaxHpIncrease";
    public const string LevelSelectToLoad = "LevelSelectToLoad";
    public const string LevelMaxReached = "LevelMaxReached";
    public const string LevelMaxViewed = "LevelMaxViewed";
    public const string LevelScorePrefix = "LevelHightScore_";
    public const string LevelStartsPrefix = "LevelStars_";
    public const string LevelTrysPrefix = "LevelTrys_";
    public const string LevelWinsPrefix = "LevelWins_";
    public const string LevelLosePrefix = "LevelLose_";
    public const string LoseInRow = "LoseInRow";
    public const string LevelMaxReachedInClouds = "LevelMaxReachedInClouds";
    public const string CloudslsDone = "CloudslsDone";
    public const string InTravel = "InTravel";
    public const string TravelKeys = "Tkeys";
    public const string TravelPrizeRecive = "TPRecive";
    public const string TravelsDone = "TDone";
    public const string AdsBusterState = "AdsBusterState";
    public const string AdsBusterReward = "AdsBusterReward";
    public const string AdsBusterDontShow = "AdsBusDontShow";
    public const string AdsBusterAutoOn = "AdsBusAOn";
    public static string CloudAdventureExpiredTime = "CloudAdventureExpiredTime";
    public static string CloudLastEventNumber = "CloudLastEventNumber";
    public static string CloudCurrentEventNumber = "CloudCurrentEventNumber";
    public static string CloudInfoPopUp = "CloudInfoPopUp";
    public static string CloudLevelIconAnimation = "CloudLevelIconAnimation";
    public static string CloudAutoOpenTrigger = "CloudAutoOpenTrigger";
    public static string CloudFirstChestComplete = "CloudFirstChestComplete";
    public static string CloudEventMainMenuPopUp = "CloudEventMainMenuPopUp";
    public static string CurrentGameMode = "CurrentGameMode";
    public static string Quality3D = "Quality3D";
    public static string QualityTextures = "QualityTextures";
    public static string TutorComplitePrefix = "TutorComplite_";
    public static string TutorMenuComplitePrefix = "TutorMenuComplite_";
    public static string MusicState = "MusicState";
    public static string SoundState = "SoundState";
    public static string DisableHelpers = "DisableHelpers";
    public static string FirstRunGameTime = "FirstRunGameTime";
    public static string RateAppState = "RateAppState";
    public static string RateAppTimeOnLastRatePopUp = "RateAppTime";
    public static string CountRunGameOnLastRatePopUp = "CRGOLRPU";
    public static string LevelHashes = "LevelHash_";
    public static string LevelRemote = "LevelRemote_";
    public static string CurVerRemoateApi = "CurVerRemoateApi";
    public static string CountChapters = "CountChapters";
    public static string ChapterIsDownload = "ChapterIsDownload_";
    public static string CountRunGame = "CountRunGame";
    public static string UserKey = "unicUserId";
    public static string SessionNumber = "snum";
    public static string PathToSaveAvatars = "/photos";
    public static string VkFriendsJson = "VKFriendsJSON";
    public static string FbFriendsJson = "FbFriendsJSON";
    public static string VkFriendsAppJson = "VKFriendsAppJSON";
    public static string FbFriendsAppJson = "FbFriendsAppJSON";
    public static string VkCurUser = "VkCurUser";
    public static string FbCurUser = "FbCurUser";
    public static string SocialLoginTime = "SocialLoginTime";
    public static string SocialInviteFriendTime = "SIFT";
    public static string ServerSocialKey = "ServerSocialKey";
    public static string VkFirstInstall = "VkFirstInstall";
    public static string FriendScoreKey = "FS_{0}_{1}";
    public static string FriendSocId = "FSI_{0}_{1}";
    public static string FriendUserSocId = "FUSI_{0}_{1}";
    public static string CacheSendedRequest = "RequestCache";
    public static string SocialFriendsMaxLevels = "SocFrMaxLvl";
    public static string SocialFriendsMaxLevelsLastTime = "SocFrMaxLvlT";
    public static string VkFriendsIsRecived = "VkFriendsIsRecived";
    public static string NotSendedHighScore = "NotSendedHighScore";
    public static string HasNotSendedHighScore = "HasNotSendedHighScore";
    public static string SocialLoginState = "SocialLoginState";
    public static string GetBonusForLogin = "GetBonusFroLogin";
    public static string FirstShowSocWin = "FirstShowSocWin";
    public static string AllStarsChapPrefix = "allstars_";
    public static string SkillUsePrefix = "suse_";
    public static string CurVersionUpdate = "cvup";
    public static string LocalHpPush = "LocalHpPush";
    public static string LocalComeBackPushes = "LocalComeBackPushes";
    public static string LocalCloudPush = "LocalCloudPush";
    public static string LastTimeAds = "LTA";
    public static string LastTimeAds2 = "LTA2";
    public static string StarterSalePackTime = "SSPT";
    public static string StarterSalePackIn = "SSPI";
    public static string StarterSalePackDone = "SSPD";
    public static string HalloweenT = "HalloweenT";
    public static string HalloweenC = "HalloweenC";
    public static string IsSomthingBuy = "IsSomthingBuy";
    public static string IsMoneyBuy = "IsMoneyBuy";
    public static string IsLifeBuy = "IsLifeBuy";
    public static string InAbTestGroupPrefix = "ABT_";
    public static string SkillsSalePackTime = "SKSPT";
    public static string SkillsSalePackIn = "SKSPI";
    public static string SkillsSalePackDone = "SKSPD";
    public static string EditorSpeed = "EDITSPEED";
    public static string TimeInvitedQuest = "TimeInvitedQuest";
    public static string InvitedQuestStarted = "InvitedQuestStarted";
    public static string FireInviteId = "FireInviteId";
    public static string FireInviteUserId = "FireInviteUserId";
    public static string InviteQuestStarted = "InviteQuestStarted";
    public static string TimeInviteQuest = "TimeInviteQuest";
    public static string Ab13Wall = "AB13Wall";
    public static string Ab14Wall = "AB14Wall";
    public static string Ab14LastSeeAds = "Ab14LastSeeAds";
    public static string Ab14LastDefeats = "Ab14LastDefeats";
    public static string MarketEventPrefix = "MarketEventPrefix_";
    public static string WelcomeWindow = "WelcomeWindow";
    public static string CurrentChoosedStickerinProfile = "CurrentChoosedStickerinProfile";
    public static string UserNameForTop = "UserNameForTop";
    public static string ProfileSettuped = "ProfileSettuped";
    public static string StickerCollected = "StickerCollected_";
    public static string MetaGameCompletePrefix = "MetaGameCompletePrefix_";
    public static string MetaGameAnimateMail = "MetaGameAnimateMail_";
    public static string ShowNotyfiForMetaGame_ = "ShowNotyfiForMetaGame_";
    public static string StickerActive = "StickerActive";
    public static string UsersTopActive = "UsersTopActive";
    public static string LocationReward = "LocationReward";
    public static string CongrateWindow = "CongrateWindow";
    public static string FixStar100LevelAdded = "FixStar100LevelAdded";
}
