/*
 * Poses a bike model: wheelie pitches it, turn yaws and counter-rolls it and steers the wheel,
 * each scaled by maxima.
 */
using UnityEngine;

public class TPSModel : MonoBehaviour {
	public float maxWheelTurn = 10f;
	public Vector3 maxBikeAngles;

	public Transform wheel;

	public void SetTurning(float turn, float wheelie) {
		transform.localEulerAngles = new Vector3(maxBikeAngles.x * wheelie, maxBikeAngles.y * turn, maxBikeAngles.z * -turn);
		wheel.localEulerAngles = new Vector3(0f, maxWheelTurn * turn, 0f);
	}
}
