using UnityEngine;
using System.Collections;

public class BikeCamera : MonoBehaviour {
	public float followSpeed = 10f;
	public float deathTime = 1.5f;

	Vector3 restPos;
	Quaternion restRot;
	float jolt;
	bool isDying;

	void Awake() {
		restPos = transform.localPosition;
		restRot = transform.localRotation;
	}

	public void Set(Vector3 localPos, Vector3 localRot, float speed) {
		if (isDying)
			return;
		float t = Mathf.Clamp01(Time.deltaTime * followSpeed);
		Vector3 pos = Vector3.Lerp(transform.localPosition, localPos, t);
		// After a small hit the camera dips for a moment and comes back.
		if (jolt > 0f) {
			pos.y -= jolt * 0.3f;
			jolt -= Time.deltaTime * 2f;
		}
		transform.localPosition = pos;
		// In cockpit view Bike.SetTurning sets the camera's rotation itself.
		if (User.CameraMode != 0)
			transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(localRot), t);
	}

	public void OnCollided() {
		jolt = 1f;
	}

	public void Restart() {
		isDying = false;
		jolt = 0f;
		transform.localPosition = restPos;
		transform.localRotation = restRot;
	}

	public IEnumerator OnDied(float speed) {
		isDying = true;
		restPos = transform.localPosition;
		restRot = transform.localRotation;
		// The camera rises and pulls back, further the faster the bike went.
		Vector3 endPos = restPos + new Vector3(0f, 2f, -1f - Mathf.Min(speed, 90f) * 0.05f);
		Quaternion endRot = restRot * Quaternion.Euler(20f, 0f, 0f);
		float t = 0f;
		while (t < deathTime) {
			t += Time.deltaTime;
			float f = Mathf.Clamp01(t / deathTime);
			transform.localPosition = Vector3.Lerp(restPos, endPos, f);
			transform.localRotation = Quaternion.Slerp(restRot, endRot, f);
			yield return null;
		}
	}
}
