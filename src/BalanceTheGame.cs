/*
 * Static tuning tables. BarrierGenerator indexes roadBlockDistances by police level, and from
 * level 8 on it clamps to the last entry, 4000.
 */
using UnityEngine;
using System.Collections.Generic;

public class BalanceTheGame
{
	
	public static List<float> roadBlockDistances = new List<float>(){
		2000, //0-1
		1500, //1-2
		1750, //2-3
		2000, //3-4
		2000, //4-5 
		2000, //5-6
		2500, //6-7
		3000, //7-8
		4000  //8+
	};
	
	public static List<int> policeDensity = new List<int>(){
		5,4,3,2,3	
	};
	
	public static List<float> policeAggresivity = new List<float>(){
		0.3f,0.45f,0.6f,0.75f,0.9f,1.2f,1.5f,1.7f
	};
	
	public static int PoliceLevelHelicopter = 2;
}
