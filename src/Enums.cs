/// <summary>
/// Enumerations shared across the game, several of them cast to and from int, so their order is
/// part of their meaning. For example, GameHost loads (int)eScene.main, which is 1, and Scenes
/// registers the game scene under a bare 2. eGameMode.OneWay is an alias carrying Normal's value 0,
/// so the two compare equal.
/// </summary>
public enum eBike {
	Scooter,
	Speedster,
	Crusier,
	Indian,
	Fighter,
	Adventurer,
	KiwiNinja,
	MondaTH11,
	CB600,
	MondaCBR,
	SizukuX1000,
	DemonK1
}

public enum eBikeCategory {
	scooter,
	harley,
	superbike
}

public enum eUpgrade {
	speed,
	handling,
	brake
}

public enum eCarType {
	ambulance,
	bus,
	firetruck,
	policecar,
	sportcar,
	taxi
}

/// <summary>
/// Scenes cycles these five colours over the six car types, so taxi wraps back to red.
/// </summary>
public enum eCarColor {
	red,
	grey,
	green,
	blue,
	white
}

public enum eLevel {
	City,
	TropicalStorm
}

public enum eGameMode {
	Normal,
	Reverse,
	Police,
	Multiplayer,
	/// <summary>
	/// OneWay has the same value as Normal (0), so ToString on that value may give either name.
	/// </summary>
	OneWay = Normal
}

public enum eControlType {
	Tilt,
	TouchOneSide,
	TouchTwoSides,
	Tilt_Manual,
	TouchOneSide_Manual
}

public enum eScene {
	main = 1
}

public enum eIAP {
	NoAds_NC,
	DoubleCash_NC,
	IapPack0_C,
	IapPack1_C,
	IapPack2_C,
	IapPack3_C,
	Premium_NC,
	StarterPack_C,
	SpecialOffer1_C,
	SpecialOffer2_C
}

public enum eEvent {
	FirstPlay,
	UnlockPoliceChase,
	IAPBought,
	StarterPackPurchased,
	WeekendSale_Purchased1,
	WeekendSale_Purchased2,
	VideoWatched_FreeCash,
	VideoWatched_DoubleCash,
	Opened_Shop,
	Opened_ShopFree,
	Opened_PremiumMembership,
	SkipMission,
	SkillAdded,
	UpgradeBike,
	BuyBike,
	Play,
	Die,
	DiePoliceChase,
	MultiplayerFinished,
	ControlModeChanged,
	Revive,
	CrossPromo_GCZ_shown,
	CrossPromo_GCZ_clicked,
	CrossPromo_Turbo_shown,
	CrossPromo_Turbo_clicked,
	Opened_SkillTree
}

public enum eSocialAdapter {
	Facebook,
	GooglePlayServices
}

/// <summary>
/// Must keep the same order as IADAdapter.eAdNetwork, because AdsManager converts between the two
/// by number.
/// </summary>
public enum eAdNetwork {
	Chartboost,
	UnityAds,
	Admob,
	Supersonic
}

public enum eLeaderboard {
	OneWayScore,
	OneWayDistance,
	TwoWayScore,
	TwoWayDistance,
	PoliceScore,
	PoliceDistance,
	PoliceLevel,
	MaxCombo,
	MultiplayerWins
}

public enum eAchievement {
	Reach1000Score,
	Reach3000Score,
	Reach9000Score,
	UpgradeBike,
	UpgradeBikeMax,
	Wheely3Sec,
	Wheely5Sec,
	Wheely10Sec,
	Combo3,
	Combo5,
	Combo10
}
