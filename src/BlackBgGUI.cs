using UnityEngine;
using System.Collections;

/// <summary>
/// Full-screen dim backdrop behind the menus. GUI2D places it (z 10 when shown, y 100000 when
/// parked) and runs these fades; it is never in GUI2D.guis.
/// </summary>
public class BlackBgGUI : MonoBehaviour {

	public MeshRenderer rend;
	public float maxAlpha = 0.75f;
	public float fadeTime = 0.25f;

	int fadeId = 0;

	public IEnumerator AnimIn() {
		yield return StartCoroutine(Fade(maxAlpha));
	}

	public IEnumerator AnimOut() {
		yield return StartCoroutine(Fade(0));
	}

	/// <summary>
	/// Fades from the current alpha; a newer fade stops an older one, so the last call wins.
	/// </summary>
	IEnumerator Fade(float to) {
		int id = ++fadeId;
		Color c = rend.material.color;
		float from = c.a;
		float t = 0;
		while (t < 1 && id == fadeId) {
			t += Time.deltaTime / fadeTime;
			c.a = Mathf.Lerp(from, to, Mathf.Clamp01(t));
			rend.material.color = c;
			yield return 0;
		}
	}
}
