/*
 * Runs police-mode roadblocks through a four-state cycle driven by the distance passed to
 * OnDistanceTake. When the distance passes nextDistance, every traffic emitter pauses. Once the
 * car pool is empty, a pooled barrier is placed ahead of the bike. After the bike has passed it,
 * traffic resumes, and further on the barrier goes back to the pool, the police level is raised
 * and the next trigger distance is set from BalanceTheGame. Restart drops any spawned barrier and
 * returns to the idle state.
 */
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class BarrierGenerator : MonoBehaviour 
{
    public CarGenerator[] carGenerators;

	public float ShowDistance = 200;
	public float RemoveDistance = 40;

    public BarrierPool barrierpool;
    public CarPool carpool;

    public GameObject lastBarrier;

    public int state = 0; // 0 no barrier in front :: 1 stop spawing, wait for no cars :: 2 barrier active(it will not get de-spawned) :: 3 barrier spawned should be removed;
    public static BarrierGenerator Instance;
    private bool isPaused;
    public List<GameObject> currentBarriers = new List<GameObject>();

	private float nextDistance = 1000.0f;
    
    public int PoliceLevel
    {
        get
        {
            if (GameLogic.Instance == null) return 0;
            // Clamped so the value is always a valid index into roadBlockDistances. With nine
            // entries, level 12 reads index 8, which is 4000.
            return Mathf.Min(GameLogic.GetPoliceLevel, BalanceTheGame.roadBlockDistances.Count - 1);
        }
    }

    private void Awake()
    {
        Instance = this;
        nextDistance = BalanceTheGame.roadBlockDistances[0];
    }

    public void OnDistanceTake(float distance)
    {
        if (User.GameMode != eGameMode.Police) return;
		
		if( state == 0 && distance > nextDistance )
        {
            foreach (var g in carGenerators)
            {
                g.PauseEmitCars(true);
            }
            state = 1;

            Debug.Log("barrier generator - state 1:" + distance + "-" + nextDistance);
        }
		else if( state == 1 && carpool.GetActiveCars().Count <= 0 )
        {
            // The roadblock is placed ShowDistance ahead of the bike.
            SpawnNewBarrier(BikeController.Instance.transform.position.z + ShowDistance);
            // The removal distance grows with the barrier's length: a barrier 100 long gives 140.
            RemoveDistance = lastBarrier.GetComponent<Barrier>().length + 40;

            state = 2;

            Debug.Log("barrier generator - state 2");
        }
        else if(state == 2)
        {
            // Traffic resumes 200 before the removal point. With RemoveDistance 140 and the
            // barrier at z 1000, emitters restart once the bike passes z 940, and the barrier is
            // removed after z 1140.
            if (lastBarrier.transform.position.z + RemoveDistance - 200 < BikeController.Instance.transform.position.z)
            {
                Debug.Log("barrier generator - state 3");
                foreach (var g in carGenerators)
                {
                    g.PauseEmitCars(false);
                }
                state = 3;
            }
        }
        // This is not chained with else-if, so a switch to state 3 can be followed by the removal
        // check in the same call.
        if (state == 3)
        {
            if (lastBarrier.transform.position.z + RemoveDistance < BikeController.Instance.transform.position.z)
            {
                Debug.Log("barrier generator - state 0");
                DeSpawn(lastBarrier);
                state = 0;
                GameLogic.Instance.IncreasePoliceLevel();
                // The lookup comes after IncreasePoliceLevel, so it uses the level PoliceLevel
                // reports afterwards, measured from the current distance. At level 1 and distance
                // 5000, the next trigger is 1500 + 5000 = 6500.
                nextDistance = BalanceTheGame.roadBlockDistances[PoliceLevel] + distance;
            }
        }
    }

	/// <summary>
	/// Removes a roadblock only if one was spawned, lets traffic emit again, and pushes the next
	/// one 500 further.
	/// </summary>
	public void Restart()
	{
        // States 2 and 3 both mean lastBarrier is placed in the scene.
        if (state >= 2)
        {
            DeSpawn(lastBarrier);
        }
        foreach (var g in carGenerators) g.PauseEmitCars(false);

        state = 0; 
		nextDistance += 500;
    }

    public void SpawnNewBarrier(float distance)
    {
        lastBarrier = Spawn();
        lastBarrier.transform.position = new Vector3(0, 0, distance);
    }

    GameObject Spawn()
    {
        return barrierpool.Spawn();
    }

    void DeSpawn(GameObject barrier)
    {
        barrierpool.DeSpawn(barrier);
    }
}
