/*
 * Owns every traffic car instance. StartPool builds hidden copies once in Awake, Spawn activates
 * one and ReInits it, and DeSpawn hides it again. In Police mode sirens are forced on and Spawn
 * inserts police cars at a level-dependent rate. GetActiveCars exposes the live list that cars
 * scan for neighbours.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarPool : MonoBehaviour {
	public Car[] carTypes;
	private List<Car> activedCars = new List<Car>();
	private List<Car> deactivedCars = new List<Car>(); 
	int  instances=2;
	/// <summary>
	/// Counts Police-mode spawns to space out police cars.
	/// </summary>
	int cop =0;
	public List<Car> GetActiveCars()
	{
		return activedCars;
	}

	void Awake()
	{
		StartPool ();
		if (User.GameMode == eGameMode.Police)
			SetSiren(true);
	}
	public void SetSiren(bool on)
	{
		// In Police mode the on argument is ignored and every siren is switched on.
		if (User.GameMode == eGameMode.Police) {
			foreach (Car c in activedCars) {
				c.SetSiren (true);
			}
			foreach (Car c in deactivedCars) {
				c.SetSiren (true);
			}
		} else {
			foreach (Car c in activedCars) {
				c.SetSiren (on);
			}
			foreach (Car c in deactivedCars) {
				c.SetSiren (on);
			}
		}
	}
	public void PutBack(float dist)
	{
		foreach (Car c in activedCars) {
			c.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,c.transform.position.z-dist);
		}
		foreach (Car c in deactivedCars) {
			c.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,c.transform.position.z-dist);
		}
	}
	void Start()
	{
		foreach (Car c in activedCars)
			c.CreateArrow ();
		foreach (Car c in deactivedCars)
			c.CreateArrow ();
	}
	public void InitMission()
	{
		foreach (Car c in activedCars)
			c.InitMission ();
		
	}
	public void StartPool()
	{
		// Two copies per type, or five for police cars in Police mode.
		int instances = this.instances;
		for(int j=0; j<carTypes.Length; j++)
		{
			if(User.GameMode == eGameMode.Police && carTypes[j].carType == eCarType.policecar)
				instances = 5;
			else
				instances = 2;
			for(int i=0;i<instances;i++)
			{
				
				Car newobject= Instantiate(carTypes[j]);
				newobject.gameObject.SetActive (false); 
				newobject.transform.parent =transform;
				deactivedCars.Add(newobject); 
			}
		}
	}
	public Car Spawn()
	{
		Car c =null;
		// An empty pool gives null in every mode; callers must handle a null result.
		if(deactivedCars.Count == 0)
			return null;
		if (User.GameMode == eGameMode.Police) {
			// Every policeDensity-th spawn takes the first free police car, with the level index
			// clamped to the table end; density 3 gives police at counts 0, 3 and 6. If no police
			// car is free, the pick is random and cop is not advanced, so the next spawn tries
			// again.
			if(cop % BalanceTheGame.policeDensity[Mathf.Min(BalanceTheGame.policeDensity.Count-1, GameLogic.GetPoliceLevel)] == 0)
			{
				Car police = null;
				foreach(Car cc in deactivedCars)
				{
					if(cc.carType == eCarType.policecar)
					{
						police = cc;
						break;
					}
				}
				if(police!=null)
				{
					c = police;
					cop++;
				}
				else
				{
					c = deactivedCars[(int)GameLogic.Instance.zzRandom.Range(0,deactivedCars.Count)];
				}
			}
			else
			{
				c = deactivedCars[(int)GameLogic.Instance.zzRandom.Range(0,deactivedCars.Count)];;
				cop++;
			}
		} else {
			c = deactivedCars[(int)GameLogic.Instance.zzRandom.Range(0,deactivedCars.Count)];
		}
		c.gameObject.SetActive(true); 
		c.ReInit ();
		c.SwitchLights (RoadGenerator.Instance.levelData.NeedFlashLight);
		deactivedCars.Remove(c);
		activedCars.Add(c);
		return c;
	}
	public void DeSpawnAll()
	{
		for (int i = activedCars.Count-1; i >= 0; i--) {
			DeSpawn(activedCars[i]);
		}
	}
	public void DeSpawn(Car car)
	{			
		if (car != null && this != null) {
			if(car.gameObject!=null)
				car.gameObject.SetActive (false); 
			if (deactivedCars != null)
				deactivedCars.Add (car);
			if(activedCars.Contains(car))
				activedCars.Remove(car);
		}
	}
}
