using UnityEngine;

/// <summary>
/// Upgrade panel of the garage and results screens: level and next price of each upgrade. The
/// owner screen handles the taps on the three buttons; Fuel is the brake upgrade.
/// </summary>
public class BikeUpgradeGUI : MonoBehaviour {

	public Transform btn_upgradeBike_Speed;
	public Transform btn_upgradeBike_Handling;
	public Transform btn_upgradeBike_Fuel;

	public TextMesh txt_level_Speed;
	public TextMesh txt_level_Handling;
	public TextMesh txt_level_Fuel;
	public TextMesh txt_price_Speed;
	public TextMesh txt_price_Handling;
	public TextMesh txt_price_Fuel;

	const int MAX_LEVEL = User.MAX_UPGRADE;

	public void RefreshGUI(BikeData data) {
		Refresh(data.BikeType, eUpgrade.speed, btn_upgradeBike_Speed, txt_level_Speed, txt_price_Speed);
		Refresh(data.BikeType, eUpgrade.handling, btn_upgradeBike_Handling, txt_level_Handling, txt_price_Handling);
		Refresh(data.BikeType, eUpgrade.brake, btn_upgradeBike_Fuel, txt_level_Fuel, txt_price_Fuel);
	}

	void Refresh(eBike bike, eUpgrade upgrade, Transform btn, TextMesh txtLevel, TextMesh txtPrice) {
		int level = User.GetBikeLevel(bike, upgrade);
		txtLevel.SetText(level + "/" + MAX_LEVEL);
		txtPrice.SetText(level >= MAX_LEVEL ? "MAX" : "$" + Util.FormatCash(User.GetUpgradePrice(bike, level + 1)));
		// At the maximum there is nothing left to buy, so the button is off.
		btn.gameObject.SetActive(level < MAX_LEVEL);
	}
}
