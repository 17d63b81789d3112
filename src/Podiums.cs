/*
 * SetHigh shows one of the two podium objects and hides the other; Instance points to the live
 * component.
 */
using UnityEngine;

public class Podiums : MonoBehaviour {
	public static Podiums Instance;

	public GameObject highPodium;
	public GameObject lowPodium;

	void Awake() {
		Instance = this;
	}

	void OnDestroy() {
		Instance = null;
	}

	public void SetHigh(bool high) {
		highPodium.SetActive(high);
		lowPodium.SetActive(!high);
	}
}
