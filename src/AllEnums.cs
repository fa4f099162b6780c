/// <summary>
/// Shared enums for pools, scenes, skills, sounds, stickers, storage, tiles and windows. Several of
/// them set explicit numbers and are declared out of numeric order. A member's value is therefore
/// its own initializer, or a count up from the nearest set value above it. A new member added
/// without a value can end up with the same number as an existing one.
/// </summary>
public enum PoolNames{
	Gems,
	Effects
}
public enum PrintType
{
	Color,
	Destroy,
	GType,
	Swapabe,
	AutoDestruct,
	Immutable,
	Ttype,
	Tcolor,
	Tgravity
}
public enum QualityPrefixs{
	/// <summary>
	/// X2_ is 0, so an unset field reads as X2_, not None (-1).
	/// </summary>
	X2_ = 0,
	X4_,
	X1_,
	None = -1
}
public enum SceneNames{
	MainMenu,
	Game
}
[System.Serializable]
public enum Skills
{
	SLopata,
	SSvin,
	SKozel,
	SKistochka,
	SMagicWand,
	SPanda,
	/// <summary>
	/// None is 99, so a skill added just before it would get 6.
	/// </summary>
	None=99

}
public enum SoundNames {
	USEFromSTRING = -1,
	ClickOnButton,
	SwapCorrect,
	FallEnd,
	Destroy,
	DestroyLine,


	StartLevel,

	EndLevel,
	SwapIncorrect,
	StartFireOn,
	WinWindow,

	SKozel,
	SSvin,
	

	/// <summary>
	/// Numbering jumps here: SWand, SZayac and SKistochka take 23 to 25, then GemToRecipe goes back
	/// to 12, following SSvin's 11. A member added without a value after SSvin would take 12 and
	/// clash with GemToRecipe. One added after SKistochka would take 26 and clash with Shuffle.
	/// </summary>
	SWand = 23,

	SZayac,
	SKistochka,


	GemToRecipe = 12,
	GemDestroyLine,
	GemNewCreate,
	GemDestroyBomb,


	Thief,
	Combo1,
	Combo2,
	Combo3,
	Combo4 = 21,
	Jingle = 20,
	Combo5 = 28,
	FinishWin = 22,

	Shuffle = 26,
	Tutor,
	Combo6 = 29,
	JamDay,
	PumpkinBoom,
	TikvaHelp,
	IceSound,
	Stack_01,
	Crack_4,
	PrizeWheel_loop_start,
	PrizeWheel_loop,
	PrizeWheel_stop_7sec,
	PrizeWheelReward,
	WrongMailPassword,

	CompCombo1,
	CompCombo2,
	CompCombo3,
	CompCombo4,
	CompCombo5,
	CompCombo6,
	Bang2


}


public enum StickerType
{
	kartoshka,
	klubnika,
	yabloko,
	chernika,
	vishnya,
	morkov,
	vinograd,
	baklajan,
	grusha,
	pomidor,
	apelsin,
	lukrepchat,
	lukporey,
	tikva,
	brokkoli,
	kapusta,
	ogurec,
	limon,
	kiwi,
	bolgarskiiperec,
	ananas,
	mango,
	arbuz,
	banan
}
public enum StoragePath{
	Sessions,
	Levels,
	LevelsBase,
	LevelsMashaSite,
	InGameTopBg,
	Models,
	Chapters,
	GameBGs,
	ChapSco
}
public enum StructureSearch{
	Squad,
	Cross,
	Diag,
	Row,
	Col
}
public enum TileTypes {
	Base,
	/// <summary>
	/// None is 1, so a tile left at its default value is Base.
	/// </summary>
	None,
	Cookie1,
	Cookie2,
	Block,
	Ice1,
	Ice2,
	Ice3,
	ColorChanger, 
	AutoMover1,
	AutoMover2,
	AutoMover3,
	AutoMover4,
	AutoMover5,
	AutoMover6
}



public enum TypeAISearchMove
{
	ByScore,
	ByRecipe
}
public enum VkWindowViewType
{
	Invite,
	Request
}
public enum WindowNames {
	None,

	MainGameView, LoadingSceneBar ,
	// Game result by Winned
	Win, Loose, Promo, Offline,
	// Money and Payment
	BuyMoney, RecipeCheck,
	// InGame Menu
	PauseMenu, Options, ExitFromLevel, ChapterSelect,
	// Level SELECT
	LevelSelect = 18,
	// Message 
	PopUpLevelSelect = 13, WaitResourcesLoad, NeedHears,

	EndTurns = 20,

	Payment = 22,

	Shuffle,



	TutorialWindow = 25,
	LooseByThief,
	LockChapter,
	LockChapterSoon,
	CheckVersion,
	RateApp,
	AboutAs = 32,

	Language,
	// Facebook login and friends picker, named by UIButtonOpenSocWindow and UIWindowNeedHearts
	FbLogin, AskFriends,

	MailBox = 43,
	MailBoxMaxLife,



	CloudSave = 48,
	AIWindow = 49,

	PreWin = 51,
	SaleWindow, SkillsSale,
	PreLevelAdsReward = 55 , PreLevelNoAds,
	EmailInput = 60,
	
	// Level Editor
	AdminEditLevelOther = 87,
	AdminNotApproved,

	AdminEditSaveLoad,
	AdminEditLvlCharacters,
	AdminEditLvlSkillBusters,
	AdminEditLvlStats,
	AdminEditLvlButterFly,
	AdminEditRandomGems,
	Session,
	AdminEditLvlSet,
	AdminEditRecipe,


	AdminEditGem = 98,
	DebugWindow,
	Wheel_FirstEnter = 100, Wheel_WheelSelection, 
	Wheel_WheelTable,

	/// <summary>
	/// Tikva_Prilipala is 109 even though it is declared before the members valued 103 to 108.
	/// </summary>
	Tikva_Prilipala = 109,

	StickersCollection = 103,

	MetaGameWindow= 104,

	DiksiWindow= 105,

	FirstWindow= 106,

	ProfileWindow = 107,

	StickerPopUpWindow = 108,


	TopWindow = 110,
	StarsWindow,

	BoosterPopUp = 112,
	GeolocationBonus,

	RewardWindow, CongratWindow, PhotoWindow,EveryDay
}
