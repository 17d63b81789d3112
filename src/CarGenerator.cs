/*
 * Spawns and retires traffic for one lane direction as the bike advances. OnDistanceTaken receives
 * the travelled distance and places a pooled car when the next planned slot comes within
 * ShowDistance. It also reports overtakes to MissionSystem and returns cars that fall
 * RemoveDistance behind. The gaps between cars come from MinD and MaxD, which shrink with distance
 * and in traffic jams. Multiplayer instead plans dummy cars up to the finish line in Start and
 * spawns each one as it comes into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarGenerator : MonoBehaviour {


	public float ShowDistance=200;
	public float RemoveDistance =40;
	public static float minDistanceBetweenCars = 70;
	public static float maxDistanceBetweenCars = 300;

	public static float minFollowingDistance = 20;
	public static float distanceToDoubleTraffic = 7000; 
	class CarDummy
	{
		public float pos;
		public float speed;
	}
	public List<Car> currentCars =new List<Car>();
	List<CarDummy> carDummies;

	public CarPool pool;
	public bool Backward = false;
	Car lastCar;
	float lastDistance = 0;
	float lastCarPos; 
	public static bool isTrafficJam = false;
	public  bool pauseEmit = false;
	bool isPaused;
	/// <summary>
	/// Resuming drops the last spawned car and resets the gap, so emission restarts with a fresh
	/// placement ahead of the bike.
	/// </summary>
	public void PauseEmitCars(bool pause)
	{
		pauseEmit = pause;
		if (!pause) {
			if (lastCar != null) {
				for(int i=currentCars.Count-1; i>=0; i--)
				{
					if(currentCars[i]==lastCar)
					{
						DeSpawn(currentCars[i]);
					}
				}
				if(currentCars.Contains(lastCar))
				{
					currentCars.Remove(lastCar);
				}
			}
			lastCar = null;
			lastDistance = 0;
		}
	}
	/// <summary>
	/// Smallest gap to the next car. Distance adds traffic at 0.5 per 7000 units; at 2800 that is
	/// 0.2, capped at 0.3, which leaves 80% of the base. The base is 70 plus 3.5 per unit of bike
	/// maxSpeed above 65, so maxSpeed 85 gives 140, and backward lanes multiply it by 1.4. In a jam
	/// the amount is multiplied by 2.5 up to 0.3, but above 0.5 it drops to 0 and the full gap
	/// returns.
	/// </summary>
	public float MinD
	{
		get {
			float trafficAmount = 0;
			if(User.GameMode == eGameMode.Multiplayer)
			{
				return GameLogic.MULTIPLAYER_MIN_TRAFFIC_DISTANCE;
			}
			trafficAmount = BikeController.Instance.GetDistance()/distanceToDoubleTraffic * 0.5f;
			if ((Backward && GameLogic.Instance.isTrafficJamBackward) || ( !Backward && GameLogic.Instance.isTrafficJam)) {
				if (trafficAmount > 0.5f)
					trafficAmount = 0;
				else
					trafficAmount = Mathf.Min (trafficAmount * 2.5f, 0.3f);
			} else {
				trafficAmount = Mathf.Min (trafficAmount, 0.3f);
			}
			float dif = 1 - trafficAmount;
			float min = minDistanceBetweenCars +(BikeController.Instance.maxSpeed-65)*3.5f ;
			if(Backward)
				min*=1.4f;
			return min*dif;
		}
	
	}
	/// <summary>
	/// Same scheme as MinD, but with a base of 300, a 0.7 cap and a jam factor of 3. In Police mode
	/// a jam keeps shrinking the gap past 0.5 instead of resetting it.
	/// </summary>
	public float MaxD
	{
		get {
			float trafficAmount = 0;
			if(User.GameMode == eGameMode.Multiplayer)
			{
				return GameLogic.MULTIPLAYER_MAX_TRAFFIC_DISTANCE;
			}
			trafficAmount = BikeController.Instance.GetDistance()/distanceToDoubleTraffic * 0.5f;
			if ((Backward && GameLogic.Instance.isTrafficJamBackward) || ( !Backward && GameLogic.Instance.isTrafficJam)) 
			{
				if (trafficAmount > 0.5f && User.GameMode!=eGameMode.Police)
					trafficAmount = 0;
				else
					trafficAmount = Mathf.Min (trafficAmount * 3, 0.7f);
			} else {
					trafficAmount = Mathf.Min (trafficAmount, 0.7f);
			}
			float dif = 1 - trafficAmount;
			float max = maxDistanceBetweenCars +(BikeController.Instance.maxSpeed-65)*3.5f ;
			if(Backward)
				max*=1.4f;
			return max * dif;
		}

	}
	void Awake()
	{
		// Only Reverse mode has backward traffic, and only on the generator placed at negative x.
		if (User.GameMode == eGameMode.Reverse && transform.position.x < 0)
			Backward = true;
		else
			Backward = false;
	}
	void Start()
	{
		lastCarPos = Backward? -200:-100;
		if(User.GameMode == eGameMode.Multiplayer)
		{
			// Dummies are laid out from 0 to the finish line, with an extra 75 before the first
			// one. Each dummy gets a random speed in the multiplayer traffic range.
			lastDistance = GameLogic.Instance.zzRandom.Range(MinD, MaxD)+75;
			float dist = 0;
			
			carDummies = new List<CarDummy>();
			while(dist<GameLogic.MULTIPLAYER_FINNISH_LINE)
			{
				dist+=lastDistance;
				CarDummy cd = new CarDummy();
				cd.pos = dist;
				cd.speed = GameLogic.Instance.zzRandom.Range(GameLogic.MULTIPLAYER_MIN_TRAFFIC_SPEED, GameLogic.MULTIPLAYER_MAX_TRAFFIC_SPEED);
				carDummies.Add(cd);
				lastDistance = GameLogic.Instance.zzRandom.Range(MinD, MaxD);
			}
		
		}
	}

	float LastCarPos
	{
		get
		{
			// Outside Multiplayer, 0 means there is no last car and triggers the fresh placement
			// in SpawnNewCar.
			if(User.GameMode == eGameMode.Multiplayer)
				return lastCarPos;
			return lastCar!=null? lastCar.transform.position.z: 0;
		}
	}
	void SpawnNewCar(float distance)
	{
		float pos = 0;
		// A new car is placed at least 190 ahead of the bike. The first one goes a random gap plus
		// 200 ahead, and later ones follow the last car by lastDistance, pulled forward if the
		// bike has caught up.
		if (LastCarPos == 0) {
			pos = (distance + GameLogic.Instance.zzRandom.Range (MinD, MaxD) + 200);
		} else {
			pos = LastCarPos + lastDistance;
		}

		if (pos < distance + 190)
			pos = (distance + GameLogic.Instance.zzRandom.Range(MinD, MaxD) + 190);

		lastCar = Spawn ();
		// An empty pool skips this spawn. lastCar stays null, so the next call falls back to the
		// fresh placement.
		if(lastCar==null)
			return;
		lastCar.isBackward = Backward;
		lastCar.transform.parent = transform;
		lastCar.transform.localPosition = new Vector3 (0, 0, pos);
		lastCar.transform.localEulerAngles = new Vector3 (0, Backward ? 180 : 0, 0); 
	
		lastCar.InitMission();
		lastCarPos = pos;
		//next point
		float r = GameLogic.Instance.zzRandom.Value();
		if (r < 0.85f)
			lastDistance = GameLogic.Instance.zzRandom.Range (MinD, MaxD);
		else if (r < 0.95f)
			lastDistance = 30;
		else
			lastDistance = MaxD * 2;
		// The lessTraffic skill lengthens the gap; a value of 0.2 divides it by 0.8.
		lastDistance /= 1f - SkillTreeManager.Instance.GetVal(SkillTreeManager.Skill.eType.lessTraffic);

		currentCars.Add (lastCar);
		//posunkut mu trochu rychlost
		foreach (Car c in pool.GetActiveCars()) {
			if(c!=lastCar)
			{
				if(Mathf.Abs(c.transform.position.z - lastCar.transform.position.z) < 10)
				{
					lastCar.currentSpeed = Mathf.Min(lastCar.maxSpeed, c.currentSpeed+5);
				}
			}
		}
	}

	void SpawnNewCarMultiplayer(CarDummy carDummy)
	{
		float pos = 0;
		pos = carDummy.pos;
		lastCar = Spawn ();
		if(lastCar==null)
			return;
		lastCar.isBackward = Backward;
		lastCar.transform.parent = transform;
		lastCar.transform.localPosition = new Vector3 (0, 0, pos);
		lastCar.transform.localEulerAngles = new Vector3 (0, Backward ? 180 : 0, 0); 
		
		lastCar.InitMission();
		lastCar.currentSpeed = carDummy.speed;
		lastCarPos = pos;
		currentCars.Add (lastCar);
	}

	public void OnDistanceTaken(float distance)
	{
		if (User.GameMode == eGameMode.Multiplayer) {
						// A dummy less than 25 ahead of its predecessor in the list takes that
						// dummy's speed plus 1, pulling away from it. After a removal, i steps
						// back so the next dummy is not skipped.
						for (int i=0;i<carDummies.Count; i++) {
								CarDummy c = carDummies [i];
								c.pos += c.speed * Time.deltaTime;
								if (i > 0) {
										if (c.pos < carDummies [i - 1].pos + 25) {
												c.speed = carDummies [i - 1].speed + 1;
										}
								}

								if (c.pos <= distance + ShowDistance) {
										SpawnNewCarMultiplayer (c);
										carDummies.RemoveAt (i);
										i--;
								}
						}
						// Any car whose carAhead is less than 25 units in front pushes that car to
						// its own speed plus 1.
						foreach (Car c in pool.GetActiveCars()) {
								if (c.carAhead != null) {
										if (c.carAhead.transform.position.z < c.transform.position.z + 25) {
												c.carAhead.currentSpeed = c.currentSpeed + 1;
										}
								}
						}
				} else {
				if (!pauseEmit) {
						// At most one car is spawned per call, once the next planned slot is
						// within ShowDistance.
						if (LastCarPos + lastDistance <= distance + ShowDistance) {
								SpawnNewCar (distance);

						}
				} 
		}

		for (int i=currentCars.Count-1; i>=0; i--) {
				// A car 5 units behind the bike counts as overtaken only once, and it is slowed to
				// 10. On forward lanes it is reported as 1 overtake, or 2 or 3 with the buffs,
				// with 3 winning when both buffs are active. Its type and color events are
				// reported too.
				if (currentCars [i].transform.position.z + 5 < distance) {
						if (!currentCars [i].wasOverTaken) {
								currentCars [i].wasOverTaken = true;
								currentCars [i].currentSpeed = 10;
								if (!Backward) {
										int ivalue = 1;
										if (BuffManager.Instance.IsBuffActive (BuffManager.Buff.eType.overtakeCount2x))
												ivalue = 2;
										if (BuffManager.Instance.IsBuffActive (BuffManager.Buff.eType.overtakeCount3x))
												ivalue = 3;
										MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeCars, ivalue, true);
										switch (currentCars [i].carType) {
										case eCarType.ambulance:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeAmbulance, ivalue, true);
												break;
										case eCarType.bus:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeBus, ivalue, true);
												break;
										case eCarType.firetruck:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeFireTruck, ivalue, true);
												break;
										case eCarType.policecar:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakePolice, ivalue, true);
												break;
										case eCarType.sportcar:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeSportcar, ivalue, true);
												break;
										case eCarType.taxi:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeTaxi, ivalue, true);
												break;
										}
										switch (currentCars [i].carColor) {
										case eCarColor.red:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeRedCars, ivalue, true);
												break;
										case eCarColor.grey:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeGreyCars, ivalue, true);
												break;
										case eCarColor.white:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeWhiteCars, ivalue, true);
												break;
										case eCarColor.blue:
												MissionSystem.OnEvent (MissionSystem.Mission.eType.overTakeBlueCars, ivalue, true);
												break;
										}



								}
						}

				}

				// Cars more than RemoveDistance behind go back to the pool; the backward loop
				// keeps RemoveAt from skipping entries.
				if (currentCars [i].transform.position.z + RemoveDistance < distance) {
						Car c = currentCars [i];
						currentCars.RemoveAt (i);
						DeSpawn (c);
				}
		}
	
	}
	Car Spawn()
	{
		return pool.Spawn ();
	}
	void DeSpawn(Car car)
	{
		pool.DeSpawn (car);
	}

	public void Pause(bool pause)
	{
		isPaused = pause;
		foreach (Car c in currentCars) {
			c.Pause(pause);
		}
	}
	public void Restart()
	{
		for(int i=currentCars.Count-1; i>=0; i--)
		{
			DeSpawn(currentCars[i]);
		}
		currentCars.Clear();
		lastDistance = 0;
		lastCarPos = 0;
		lastCar =null;
		Pause(false);
	}
}
