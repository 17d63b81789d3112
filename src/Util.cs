/*
 * Stateless helpers: culture-invariant number and time formatting, colour-tag stripping, easing
 * curves, a signed angle difference and an in-place shuffle. Only Shuffle touches shared state,
 * Unity's global Random.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Util {
	public static string FormatCash(int cash) {
		return cash.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static string FormatFloat(float value) {
		return value.ToString("0.###", CultureInfo.InvariantCulture);
	}

	// "mm:ss", or "h:mm:ss" from an hour up
	public static string GetFormattedTime(float seconds) {
		int s = Mathf.Max(0, (int)seconds);
		if (s >= 3600)
			return string.Format("{0}:{1:00}:{2:00}", s / 3600, (s / 60) % 60, s % 60);
		return string.Format("{0:00}:{1:00}", s / 60, s % 60);
	}

	// "mm:ss.ff"
	public static string GetFormattedTimeMillisec(float seconds) {
		int cs = Mathf.Max(0, (int)(seconds * 100f));
		// Works in hundredths: 65.5 s gives 6550, shown as 01:05.50.
		return string.Format("{0:00}:{1:00}.{2:00}", cs / 6000, (cs / 100) % 60, cs % 100);
	}

	public static string RemoveColorTags(string text) {
		return Regex.Replace(text, "</?color[^>]*>", "");
	}

	public static float Sinerp(float from, float to, float t) {
		return from + (to - from) * Mathf.Sin(t * Mathf.PI * 0.5f);
	}

	// Eases past the target and bounces back.
	public static Vector3 Berp2(Vector3 from, Vector3 to, float t) {
		t = Mathf.Clamp01(t);
		t = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		return from + (to - from) * t;
	}

	// Signed shortest difference from -> to in degrees, -180..180.
	public static float AngleDiff(float from, float to) {
		// The remainder keeps the sign of to - from; e.g. from 350 to 10 gives -340, folded to 20.
		float d = (to - from) % 360f;
		if (d > 180f) d -= 360f;
		else if (d < -180f) d += 360f;
		return d;
	}

	public static void Shuffle<T>(List<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			// Fisher-Yates: the int Range excludes its max, so j runs over 0..i inclusive.
			int j = Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}
}
