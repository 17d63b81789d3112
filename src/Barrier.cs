/*
 * Roadblock data. BarrierGenerator adds 40 to length to get the distance at which the barrier is
 * removed.
 */
using UnityEngine;

public class Barrier : MonoBehaviour 
{
	public int difficulty = 0;
    public float length = 100;
}
