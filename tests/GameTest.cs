// The test harness: each test starts the game from its start (host/) on an empty persistentDataPath,
// with the game's and the SDK stand-ins' static state as a new process has it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest {
	static readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	static readonly string[] sdkNamespaces = { "Prime31", "Facebook.Unity", "UnityEngine.Purchasing", "UnityEngine.Purchasing.Security", "UnityEngine.Advertisements", "EZCameraShake" };
	static readonly Assembly[] cloned = { typeof(Game).Assembly, typeof(EngineHost).Assembly, typeof(List<>).Assembly, typeof(HashSet<>).Assembly };
	static Dictionary<FieldInfo, object> launchStatics;

	protected GameTest() {
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
		RestoreStatics();
	}

	/// <summary>The statics as a new process has them, on this test's persistentDataPath.</summary>
	static void RestoreStatics() {
		EngineHost.SetPersistentDataPath(dataPath);
		if (launchStatics == null) {
			Type[] types = typeof(Game).Assembly.GetTypes().Concat(typeof(EngineHost).Assembly.GetTypes().Where(t => sdkNamespaces.Contains(t.Namespace)))
				.Where(t => !t.ContainsGenericParameters).ToArray();
			foreach (Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			launchStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral).ToDictionary(f => f, f => Clone(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
		} else {
			foreach (var kv in launchStatics) {
				object v = Clone(kv.Value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
				if (!kv.Key.IsInitOnly) kv.Key.SetValue(null, v);
				else if (v != null && !kv.Key.FieldType.IsValueType) CopyFields(v, kv.Key.GetValue(null));
			}
		}
	}

	/// <summary>A deep copy of the game's own state; engine objects, delegates and outside types are shared.</summary>
	static object Clone(object o, Dictionary<object, object> seen) {
		if (o == null) return null;
		Type t = o.GetType();
		if (t.IsPrimitive || t.IsEnum || o is string || o is Delegate || o is UnityEngine.Object || o is MemberInfo || !cloned.Contains(t.Assembly)) return o;
		if (seen.TryGetValue(o, out object c)) return c;
		if (o is Array a) {
			Array b = (Array)a.Clone();
			seen[o] = b;
			if (a.Rank == 1 && !t.GetElementType().IsPrimitive) for (int i = 0; i < a.Length; i++) b.SetValue(Clone(a.GetValue(i), seen), i);
			return b;
		}
		c = RuntimeHelpers.GetUninitializedObject(t);
		seen[o] = c;
		for (Type x = t; x != null; x = x.BaseType)
			foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(c, Clone(f.GetValue(o), seen));
		return c;
	}

	static void CopyFields(object from, object to) {
		for (Type x = from.GetType(); x != null; x = x.BaseType)
			foreach (FieldInfo f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				f.SetValue(to, f.GetValue(from));
	}

	/// <summary>Scene 1 up and its first frames run, as the start does.</summary>
	protected static void Start() { GameHost.Start(); }

	/// <summary>A new process on the saved data of this test's profile: the statics as at launch, then the start.</summary>
	protected static void Relaunch() {
		RestoreStatics();
		User.LoadData();
		Start();
	}

	protected static void Run(params string[] commands) { foreach (string c in commands) GameHost.Run(c); }

	protected static T Screen<T>() where T : GUI_Base { return GUI2D.Instance.guis.OfType<T>().LastOrDefault(); }

	/// <summary>From the garage through the missions and the mode select into a race; on the first play
	/// the control is chosen. Returns with the countdown running.</summary>
	protected static void EnterRace(string modeButton = "btn_oneWay", string controlButton = "btn_controlTouch") {
		bool first = User.PlayCount == 0;
		Run("tap btn_play", "wait 1", "tap btn_next", "wait 1", "tap " + modeButton, "tap btn_play", "wait 1");
		if (Screen<GameModeGUI>() != null) Run("tap btn_no", "wait 1");
		if (first) Run("tap " + controlButton, "tap btn_selectControl");
		Assert.NotNull(BikeController.Instance);
	}

	/// <summary>In a race: steered off the road until the mission results show.</summary>
	protected static void RideOffTheRoad() {
		Run("wait 5", "hold btnTurnLeft 120");
		Assert.True(EngineHost.RunUntil(() => Screen<MissionGUI>() != null, 10));
	}

	/// <summary>A profile that has chosen its starter bike and sits in the garage.</summary>
	protected static void StartInGarage() {
		Start();
		Run("tap btn_ok", "tap btn_bike1", "tap btn_select", "wait 1");
		Assert.NotNull(Screen<GarageGUI>());
	}
}
