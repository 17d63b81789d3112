using UnityEngine;

public class GhostBike : MonoBehaviour {
	public GhostData ghostData;

	public void SetGhostData(GhostData data) {
		ghostData = data;
	}

	public float GetFinishTime() {
		return ghostData.finishTime;
	}

	void Update() {
		// The recorder stores three samples in its first frames (its timer starts at 1 s), so
		// sample k was taken at about k * recordTime - 0.75 s of race time.
		float f = GameLogic.Instance.time / BikeController.recordTime + 3f;
		int last = ghostData.bps.Count - 1;
		int i = Mathf.Min((int)f, last);
		int j = Mathf.Min(i + 1, last);
		float k = Mathf.Clamp01(f - i);
		BikePosition a = ghostData.bps[i];
		BikePosition b = ghostData.bps[j];
		transform.position = new Vector3(Mathf.Lerp(a.pos.x, b.pos.x, k), 0f, Mathf.Lerp(a.pos.y, b.pos.y, k));
		transform.rotation = Quaternion.Lerp(Quaternion.Euler(a.ang), Quaternion.Euler(b.ang), k);
	}
}
