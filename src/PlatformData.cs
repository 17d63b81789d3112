/*
 * Static configuration read by the adapters: feature toggles, SDK keys, the store link, and the
 * in-app purchase, leaderboard and achievement identifiers. IAPs and Types are parallel ten-entry
 * arrays, so each product's type sits at its index. IsBigScreen classifies the device by physical
 * diagonal.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PlatformData
{

	public static bool IsBigScreen
	{
		get{
			// Unity reports 0 dpi when it cannot tell; the screen then counts as small, which also
			// avoids dividing by zero.
			if( Screen.dpi == 0 )
				return false;

			float width = Screen.width;
			float height = Screen.height;
			// diagonal distance in pixels
			float dist = Mathf.Sqrt(width*width+height*height);

			float diagonalInches = dist / Screen.dpi;

			// Example: 1920x1080 at 400 dpi gives about 2203 pixels, 5.5 inches, so not big; at
			// 300 dpi it is 7.3 inches and counts as big.
			return diagonalInches >= 6;
		}
	}

	//optional
	public static bool EnableNotifications = true;

	public static bool EnableMoreGames = true;

	/// <summary>
	/// CoreAdapterGP.GetStoreLink returns this unchanged.
	/// </summary>
	public static string StoreLink = "";
 
	//optional 
	public static bool EnableIAPs = true;
	public static bool EnableLeaderboards = true;
	public static bool EnableAchievements = true;
	/// <summary>
	/// Cloud save is the only feature toggle here that starts off.
	/// </summary>
	public static bool EnableCloud = false;

	//required

	//Ads
	public static string ChartboostAppID = "YOUR_CHARTBOOST_APP_ID";
	public static string ChartboostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";


	public static string FlurryApiKey = "YOUR_FLURRY_API_KEY";

	public static string UnityAdAppID = "YOUR_UNITY_ADS_GAME_ID";

	//Social
	public static bool EnableFacebook = true;

	//IAPs

	public static string[] IAPs = {
		"com.dorlevio.trafficmotoracer.noads",
		"com.dorlevio.trafficmotoracer.doublecash",
		"com.dorlevio.trafficmotoracer.iappack1",
		"com.dorlevio.trafficmotoracer.iappack2",
		"com.dorlevio.trafficmotoracer.iappack3",
		"com.dorlevio.trafficmotoracer.iappack4",
		"com.dorlevio.trafficmotoracer.premium",
		"com.dorlevio.trafficmotoracer.starterpack",
		"com.dorlevio.trafficmotoracer.specialoffer1",
		"com.dorlevio.trafficmotoracer.specialoffer2"};

	public static string PublicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

	/// <summary>
	/// Index-aligned with IAPs: entries 0, 1 and 6 are non-consumable, the rest consumable.
	/// </summary>
	public static ProductType[] Types = {
		ProductType.NonConsumable,
		ProductType.NonConsumable,
		ProductType.Consumable,
		ProductType.Consumable,
		ProductType.Consumable,
		ProductType.Consumable,
		ProductType.NonConsumable,
		ProductType.Consumable,
		ProductType.Consumable,
		ProductType.Consumable

	};

	//Leaderboards
	public static string[] Leaderboards = {
		"CgkIzIORlOAIEAIQDA",
		"CgkIzIORlOAIEAIQDQ",
		"CgkIzIORlOAIEAIQDg",
		"CgkIzIORlOAIEAIQDw",
		"CgkIzIORlOAIEAIQEA",
		"CgkIzIORlOAIEAIQEg",
		"CgkIzIORlOAIEAIQEQ",
		"CgkIzIORlOAIEAIQEw",
		"CgkIzIORlOAIEAIQFA"
	};

	//Achievements
	public static string[] Achievements = {
		"CgkIzIORlOAIEAIQAQ",
		"CgkIzIORlOAIEAIQAg",
		"CgkIzIORlOAIEAIQAw",
		"CgkIzIORlOAIEAIQBA",
		"CgkIzIORlOAIEAIQBQ",
		"CgkIzIORlOAIEAIQBg",
		"CgkIzIORlOAIEAIQBw",
		"CgkIzIORlOAIEAIQCA",
		"CgkIzIORlOAIEAIQCQ",
		"CgkIzIORlOAIEAIQCg",
		"CgkIzIORlOAIEAIQCw"
	};


}
