/// <summary>
/// One row of BikeDatas.datas. MaxSpeed, Handling and Fuel hold one value per upgrade level 0..4;
/// Fuel is read as the brake stat.
/// </summary>
public class BikeData {
	public eBike BikeType;
	public eBikeCategory Category;
	public string Name;
	public string PrefabName;
	public int UnlockLevel;
	public int Price;
	public float ScoreMultiplier;
	public float PoliceLimit;
	public float[] MaxSpeed;
	public float[] Handling;
	public float[] Fuel;
	public string PicLink;
	public bool Premium;

	public BikeData(eBike type, eBikeCategory cat, string name, string prefabName, int unlockLevel, int price, float scoreMultiplier, float policeLimit, float[] maxSpeed, float[] handling, float[] fuel, string picLink, bool premium) {
		BikeType = type;
		Category = cat;
		Name = name;
		PrefabName = prefabName;
		UnlockLevel = unlockLevel;
		Price = price;
		ScoreMultiplier = scoreMultiplier;
		PoliceLimit = policeLimit;
		MaxSpeed = maxSpeed;
		Handling = handling;
		Fuel = fuel;
		PicLink = picLink;
		Premium = premium;
	}
}
