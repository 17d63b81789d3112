// Stand-in for the EZ Camera Shake asset (EZCameraShake): shakes the camera it sits on for a moment.
namespace EZCameraShake {

	using UnityEngine;

	public class CameraShaker : MonoBehaviour {
		public enum eShakeType {
			SmallHit,
			BigHit,
			Wheelie
		}

		public static CameraShaker Instance;

		float magnitude;
		float duration;
		float remaining;
		Vector3 offset;

		void Awake() {
			Instance = this;
		}

		void OnDestroy() {
			if (Instance == this)
				Instance = null;
		}

		public void PlayShake(eShakeType type) {
			switch (type) {
			case eShakeType.SmallHit:
				magnitude = 0.15f;
				duration = 0.3f;
				break;
			case eShakeType.BigHit:
				magnitude = 0.5f;
				duration = 0.6f;
				break;
			case eShakeType.Wheelie:
				magnitude = 0.05f;
				duration = 0.4f;
				break;
			}
			remaining = duration;
		}

		// The offset of the last frame is taken back before a new one is added, so other movement of the camera is kept.
		void Update() {
			if (remaining <= 0)
				return;
			remaining -= Time.deltaTime;
			Vector3 next = Vector3.zero;
			if (remaining > 0) {
				float strength = magnitude * remaining / duration;
				next = new Vector3(Random.Range(-1f, 1f) * strength, Random.Range(-1f, 1f) * strength, 0);
			}
			transform.localPosition = transform.localPosition - offset + next;
			offset = next;
		}
	}
}
