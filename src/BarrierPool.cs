/*
 * Keeps a fixed pool of barrier objects for Police mode. Awake builds the pool only in that mode.
 * Spawn shows a random inactive barrier and moves it to the active list, and DeSpawn hides a
 * barrier and returns it. GetActiveBarriers hands out the live active list rather than a copy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarrierPool : MonoBehaviour {
	public GameObject[] barrierTypes;

	private List<GameObject> activedBarriers=new List<GameObject>();
	private List<GameObject> deactivedBarriers=new List<GameObject>(); 
	int  instances=2;
	public List<GameObject> GetActiveBarriers()
	{
		return activedBarriers;
	}

	void Awake()
	{
		if (User.GameMode != eGameMode.Police)
			return;
		StartPool ();
	}
	/// <summary>
	/// Shifts every barrier back along z by dist, whether it is active or not; a barrier at z 1050
	/// with dist 1000 ends up at 50.
	/// </summary>
	public void PutBack(float dist)
	{
		foreach (GameObject c in activedBarriers) {
			c.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,c.transform.position.z-dist);
		}
		foreach (GameObject c in deactivedBarriers) {
			c.transform.position = new Vector3(c.transform.position.x,c.transform.position.y,c.transform.position.z-dist);
		}
	}
	public void StartPool()
	{
		// Creates two hidden copies of each prefab in barrierTypes, so three types give six pooled
		// barriers.
		for (int i = 0; i <instances; i++) {
			for (int j = 0; j < barrierTypes.Length; j++) {
				GameObject newObject = Instantiate(barrierTypes[j]);
				newObject.gameObject.SetActive (false); 
				newObject.transform.parent = transform;
				deactivedBarriers.Add (newObject); 
			}
		}
	}
	public GameObject Spawn()
	{
		GameObject spawnObject=deactivedBarriers[Random.Range(0,deactivedBarriers.Count)];
		spawnObject.gameObject.SetActive(true); 
		deactivedBarriers.Remove(spawnObject);
		activedBarriers.Add(spawnObject);
		return spawnObject;
	}

	public void DeSpawn(GameObject barrier)
	{
		barrier.gameObject.SetActive (false); 
		deactivedBarriers.Add(barrier);
		activedBarriers.Remove(barrier);
	}

}
