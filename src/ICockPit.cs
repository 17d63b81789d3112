/*
 * Drives the cockpit gauges. SetWheel turns the wheel about its local y axis, and UpdateCock sets
 * both needles about z and writes the gear number.
 */
using UnityEngine;

public class ICockPit : MonoBehaviour {
	public float maxWheelTurn = 10f;

	public Transform wheel;
	public Transform rpmNeedle;
	public Transform speedNeedle;
	public TextMesh gearText;

	public float maxRpmAngle = 240f;
	public float speedAngle = 1.2f;

	public void SetWheel(float turn) {
		wheel.localEulerAngles = new Vector3(0f, maxWheelTurn * turn, 0f);
	}

	public void UpdateCock(float rpm, float speed, int gear) {
		// Rpm is read as a 0..1 fraction. For example, 0.5 at 240 degrees gives -120, and anything
		// above 1 stops at -240.
		rpmNeedle.localEulerAngles = new Vector3(0f, 0f, -maxRpmAngle * Mathf.Clamp01(rpm));
		// Speed is not clamped. At 1.2 degrees per unit, a speed of 100 turns the needle -120
		// degrees.
		speedNeedle.localEulerAngles = new Vector3(0f, 0f, -speedAngle * speed);
		gearText.text = gear.ToString();
	}
}
