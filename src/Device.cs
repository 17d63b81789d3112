/*
 * Serializable pair of a device model name and an integer score.
 */
using UnityEngine;
using System;

/// <summary>
/// Device.
/// </summary>
[Serializable]
public class Device
{
	public string modelName;
	public int score;
	
	public Device(string mName, int s)
	{
		modelName = mName;
		score = s;
	}
}
