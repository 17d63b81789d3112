// The engine's part for the game: scenes, frames and the typed commands turned into input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class GameHost {
	public static bool Quit { get { return EngineHost.QuitRequested || quit; } }
	static bool quit;
	static readonly Vector2 touchBase = new Vector2(100, 100);

	/// <summary>Fresh engine state (as on Android when GAME_PLATFORM is Android), the scenes registered,
	/// scene 1 loaded and its first frames run.</summary>
	public static void Start() {
		EngineHost.Reset();
		if (Environment.GetEnvironmentVariable("GAME_PLATFORM") == "Android") EngineHost.Platform = RuntimePlatform.Android;
		quit = false;
		Scenes.Register();
		EngineHost.LoadScene((int)eScene.main);
		EngineHost.Step(5);
	}

	/// <summary>Runs one command line; prints why when it cannot be carried out.</summary>
	public static void Run(string line) {
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) return;
		Console.WriteLine("> " + line.Trim());
		try {
			switch (words[0]) {
			case "tap": Tap(words[1]); break;
			case "hold": Hold(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
			case "key": Key(words[1], words.Length > 2 ? int.Parse(words[2]) : 1); break;
			case "tilt": EngineHost.SetAcceleration(new Vector3(ParseFloat(words[1]), 0, 0)); break;
			case "wait": EngineHost.Run(ParseFloat(words[1])); break;
			case "leave": EngineHost.SendApplicationFocus(false); EngineHost.SendApplicationPause(true); EngineHost.Step(); break;
			case "return": EngineHost.SendApplicationPause(false); EngineHost.SendApplicationFocus(true); EngineHost.Step(); break;
			case "state": Console.WriteLine(State()); break;
			case "quit": quit = true; break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		} catch (Exception e) when (!(e is OutOfMemoryException)) {
			Console.WriteLine("cannot " + line.Trim() + ": " + e.Message);
		}
	}

	static float ParseFloat(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>The active object NAME on the topmost open screen, else on the top bar, else outside the screens;
	/// PARENT/NAME is the active object NAME under the object PARENT. Waits up to 5 s for a screen that is still coming in.</summary>
	public static Transform Target(string name) {
		Transform t = null;
		EngineHost.RunUntil(() => (t = Find(name)) != null, 5f);
		if (t == null) throw new Exception("no active object " + name);
		return t;
	}

	static Transform Find(string name) {
		int slash = name.LastIndexOf('/');
		if (slash >= 0) {
			Transform parent = Find(name.Substring(0, slash));
			return parent == null ? null : FindActive(parent, name.Substring(slash + 1));
		}
		GUI2D gui = GUI2D.Instance;
		if (gui != null) {
			for (int i = gui.guis.Count - 1; i >= 0; i--) {
				Transform t = gui.guis[i] == null ? null : FindActive(gui.guis[i].transform, name);
				if (t != null) return t;
			}
			if (gui.topBarGUI != null) {
				Transform t = FindActive(gui.topBarGUI.transform, name);
				if (t != null) return t;
			}
		}
		GameObject g = EngineHost.Find(name);
		return g == null || g.transform.root.GetComponent<GUI_Base>() != null ? null : g.transform;
	}

	static Transform FindActive(Transform root, string name) {
		if (!root.gameObject.activeInHierarchy) return null;
		if (root.name == name) return root;
		for (int i = 0; i < root.childCount; i++) {
			Transform t = FindActive(root.GetChild(i), name);
			if (t != null) return t;
		}
		return null;
	}

	public static void Tap(string name) {
		Transform t = Target(name);
		Vector3 p = new Vector3(640, 360, 0);
		EngineHost.ClearHits();
		EngineHost.RegisterHit(p, t);
		EngineHost.SetMouse(p, true);
		EngineHost.Step();
		EngineHost.SetMouse(p, false);
		EngineHost.Step();
		EngineHost.ClearHits();
		// A player's next tap comes after the screens have moved.
		EngineHost.Run(1f);
	}

	public static void Hold(string name, int frames) {
		Transform t = Target(name);
		EngineHost.ClearHits();
		EngineHost.RegisterHit(touchBase, t);
		EngineHost.SetTouches(touchBase);
		EngineHost.Step(frames);
		EngineHost.SetTouches();
		EngineHost.ClearHits();
	}

	public static void Key(string key, int frames) {
		KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
		EngineHost.SetKey(k, true);
		EngineHost.Step(frames);
		EngineHost.SetKey(k, false);
		EngineHost.Step();
	}

	public static string State() {
		string s = "scene " + Application.loadedLevelName + " (" + Application.loadedLevel + ")";
		if (GUI2D.Instance != null) s += "\nscreens " + string.Join(", ", GUI2D.Instance.guis.Where(g => g != null).Select(g => g.GetType().Name));
		s += "\ncash " + User.Cash + ", energy " + User.Lives + ", mission level " + (User.MissionLevel + 1) + ", bike " + (eBike)User.SelectedBike;
		if (BikeController.Instance != null) s += "\ndistance " + (int)BikeController.Instance.GetDistance() + " m, speed " + (int)BikeController.Instance.currentSpeed;
		return s;
	}
}
