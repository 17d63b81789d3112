using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelData {
	public eLevel LevelType;
	public bool NeedFlashLight;
}

public class RoadGenerator : MonoBehaviour {
	public static RoadGenerator Instance;

	public LevelData levelData = new LevelData();

	public Transform roadPiece;
	public float pieceLength = 100f;
	public int pieceCount = 8;

	List<Transform> pieces = new List<Transform>();
	bool isPaused;

	void Awake() {
		Instance = this;
		// The road starts one piece behind the bike and runs pieceCount pieces on.
		for (int i = 0; i < pieceCount; i++) {
			Transform p = Instantiate(roadPiece);
			p.gameObject.SetActive(true);
			p.parent = transform;
			p.position = new Vector3(0f, 0f, (i - 1) * pieceLength);
			pieces.Add(p);
		}
	}

	void OnDestroy() {
		Instance = null;
	}

	public void OnDistanceTaken(float z) {
		if (isPaused)
			return;
		// A piece more than two lengths behind the bike moves to the front of the road.
		while (z - pieces[0].position.z > pieceLength * 2f) {
			Transform p = pieces[0];
			pieces.RemoveAt(0);
			p.position = new Vector3(0f, 0f, pieces[pieces.Count - 1].position.z + pieceLength);
			pieces.Add(p);
		}
	}

	public void PutBack(float dist) {
		foreach (Transform p in pieces) {
			p.position = new Vector3(p.position.x, p.position.y, p.position.z - dist);
		}
	}

	public void Pause(bool pause) {
		isPaused = pause;
	}
}
