// Stand-in for the engine (UnityEngine): the player loop, scenes, cloning, scene-data placeholders, Time and Application, driven by EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static partial class EngineHost {
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<int, string> s_SceneNames = new Dictionary<int, string>();
		static readonly Dictionary<int, Action> s_SceneBuilds = new Dictionary<int, Action>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static readonly HashSet<string> s_TemplateFields = new HashSet<string>();
		static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
		static int s_NextId;
		static int s_Suspend;
		static int s_PendingLoad = -1;
		static bool s_InEndOfFrame;
		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>Seconds one frame advances (unscaled). Default 1/30.</summary>
		public static float FixedStep = 1f / 30f;
		/// <summary>Depth limit for placeholder components whose own fields get placeholders.</summary>
		public static int PlaceholderDepth = 3;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>Exceptions thrown by game code inside messages and coroutines (each also logged).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Addresses passed to Application.OpenURL.</summary>
		public static readonly List<string> OpenedUrls = new List<string>();
		public static RuntimePlatform Platform = RuntimePlatform.LinuxEditor;
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage SystemLanguage = SystemLanguage.English;
		public static string Identifier = "com.example.game";
		public static string DeviceManufacturer = "Generic";
		public static readonly List<string> InstalledPackages = new List<string>();

		static EngineHost() {
			s_TemplateFields.Add("Game.Arrow");
		}

		/// <summary>Fresh state: all objects gone (no messages sent), scenes, time, input, hits, resources, settings cleared; PlayerPrefs reloaded.</summary>
		public static void Reset() {
			foreach (GameObject go in s_Objects) go.m_Destroyed = true;
			foreach (Component c in s_Components) c.m_Destroyed = true;
			foreach (Object o in s_Resources.Values) o.m_Destroyed = true;
			s_Objects.Clear();
			s_Components.Clear();
			s_Coroutines.Clear();
			s_PendingDestroy.Clear();
			s_TimedDestroy.Clear();
			s_SceneNames.Clear();
			ClearOverlaps();
			s_SceneBuilds.Clear();
			s_Resources.Clear();
			s_TemplateFields.Clear();
			s_TemplateFields.Add("Game.Arrow");
			s_Suspend = 0;
			s_PendingLoad = -1;
			s_InEndOfFrame = false;
			FixedStep = 1f / 30f;
			QuitRequested = false;
			Errors.Clear();
			OpenedUrls.Clear();
			Platform = RuntimePlatform.LinuxEditor;
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			SystemLanguage = SystemLanguage.English;
			DeviceManufacturer = "Generic";
			InstalledPackages.Clear();
			Time.Reset();
			Application.s_LoadedLevel = -1;
			Application.s_LoadedLevelName = "";
			Application.targetFrameRate = -1;
			AudioListener.volume = 1f;
			Random.InitState(0);
			ResetInput();
			PlayerPrefs.Reload();
		}

		// ---------- scenes ----------

		/// <summary>Registers a scene: build creates its objects (messages held until it ends; placeholders filled after).</summary>
		public static void RegisterScene(int index, string name, Action build) {
			s_SceneNames[index] = name;
			s_SceneBuilds[index] = build;
		}

		/// <summary>Loads a scene now: the current scene's objects are destroyed, the scene is built, then Awake/OnEnable run.</summary>
		public static void LoadScene(int index) {
			s_PendingLoad = -1;
			foreach (GameObject go in s_Objects.ToArray()) {
				if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_Template) DestroyGameObject(go);
			}
			s_PendingDestroy.Clear();
			s_TimedDestroy.RemoveAll(p => Object.IsNull(p.Value));
			Application.s_LoadedLevel = index;
			string n;
			Application.s_LoadedLevelName = s_SceneNames.TryGetValue(index, out n) ? n : "";
			Action build;
			if (!s_SceneBuilds.TryGetValue(index, out build)) {
				Debug.LogError("Scene " + index + " is not registered");
				return;
			}
			Setup(build);
		}

		internal static void RequestLoad(int index) {
			if (!s_SceneBuilds.ContainsKey(index)) {
				Debug.LogError("Scene " + index + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			s_PendingLoad = index;
		}

		internal static void RequestLoad(string name) {
			foreach (KeyValuePair<int, string> p in s_SceneNames) {
				if (p.Value == name) { RequestLoad(p.Key); return; }
			}
			Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
		}

		/// <summary>Runs build with messages held, fills placeholders on the objects it created, then sends Awake/OnEnable.</summary>
		public static void Setup(Action build) {
			int before = s_NextId;
			s_Suspend++;
			try {
				build();
				foreach (GameObject go in s_Objects.ToArray()) {
					if (go.m_Id > before && !go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null)) Fill(go, 0);
				}
			} finally {
				s_Suspend--;
			}
			if (s_Suspend == 0) RefreshAll();
		}

		static void RefreshAll() {
			foreach (GameObject go in s_Objects.ToArray()) {
				if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_Template) Refresh(go);
			}
		}

		// ---------- frames ----------

		/// <summary>One frame: Start, Update, coroutines, trigger messages, LateUpdate, end-of-frame coroutines, destruction, pending scene load.</summary>
		public static void Step() {
			// Time moves by the fixed FixedStep on every frame, not by measured wall-clock time as
			// in Unity.
			Time.Advance(FixedStep);
			BeginInputFrame();
			for (int i = s_TimedDestroy.Count - 1; i >= 0; i--) {
				if (s_TimedDestroy[i].Key <= Time.time) {
					s_PendingDestroy.Add(s_TimedDestroy[i].Value);
					s_TimedDestroy.RemoveAt(i);
				}
			}
			// No FixedUpdate message is ever sent here, while Unity's player loop calls
			// FixedUpdate on active behaviours.
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.m_Destroyed || !mb.m_OnState || mb.m_Started) continue;
				mb.m_Started = true;
				IEnumerator e = Call(mb, "Start") as IEnumerator;
				if (e != null && !mb.m_Destroyed) StartCoroutine(mb, e, "Start");
			}
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.m_Destroyed && mb.m_OnState && mb.m_Started) Call(mb, "Update");
			}
			RunCoroutines(false);
			// Trigger messages are sent after Update and the yield-null coroutines. Unity sends
			// them in its physics step, which comes before Update.
			UpdateTriggers();
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.m_Destroyed && mb.m_OnState && mb.m_Started) Call(mb, "LateUpdate");
			}
			s_InEndOfFrame = true;
			RunCoroutines(true);
			s_InEndOfFrame = false;
			FlushDestroy();
			if (s_PendingLoad >= 0) LoadScene(s_PendingLoad);
		}

		public static void Step(int frames) {
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs frames for the given unscaled seconds.</summary>
		public static void Run(float seconds) {
			Step((int)Math.Ceiling(seconds / FixedStep - 0.0001));
		}

		/// <summary>Steps until cond() is true (checked before each frame) or maxSeconds pass; returns cond().</summary>
		public static bool RunUntil(Func<bool> cond, float maxSeconds) {
			int frames = (int)Math.Ceiling(maxSeconds / FixedStep);
			for (int i = 0; i < frames && !cond(); i++) Step();
			return cond();
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (Component c in s_Components) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null)) list.Add(mb);
			}
			return list;
		}

		public static void SendApplicationPause(bool paused) {
			Broadcast("OnApplicationPause", paused);
		}

		public static void SendApplicationFocus(bool focused) {
			Broadcast("OnApplicationFocus", focused);
		}

		static void Broadcast(string message, object arg) {
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.m_Destroyed && mb.m_Awoken && mb.m_GameObject.activeInHierarchy) Call(mb, message, arg);
			}
		}

		/// <summary>Calls a message (e.g. "OnTriggerEnter" with a Collider) on every behaviour of target.</summary>
		public static void SendMessage(GameObject target, string message, params object[] args) {
			foreach (Component c in target.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (!ReferenceEquals(mb, null) && !mb.m_Destroyed) Call(mb, message, args);
			}
		}

		// ---------- objects ----------

		/// <summary>The first live object with this name that is active in the hierarchy, or null.</summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in s_Objects) if (go.m_Name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>The first live component of type T (active in hierarchy), or null.</summary>
		public static T Find<T>() where T : Component {
			foreach (Component c in FindComponents(typeof(T))) return (T)c;
			return null;
		}

		/// <summary>A new template (prefab-like): outside the scene, no messages, Instantiate gives live active copies.</summary>
		public static GameObject CreateTemplate(string name) {
			GameObject go = new GameObject(name);
			go.m_Template = true;
			return go;
		}

		/// <summary>Marks a field (by declaring type and field name) as a prefab: its placeholder is a template.</summary>
		public static void MarkTemplateField(Type type, string field) {
			s_TemplateFields.Add(type.Name + "." + field);
		}

		internal static void Register(GameObject go) {
			go.m_Id = ++s_NextId;
			s_Objects.Add(go);
		}

		internal static void Register(Component c) {
			c.m_Id = ++s_NextId;
			s_Components.Add(c);
		}

		internal static IEnumerable<Component> FindComponents(Type type) {
			foreach (Component c in s_Components.ToArray()) {
				if (!c.m_Destroyed && type.IsInstanceOfType(c) && c.m_GameObject.activeInHierarchy) yield return c;
			}
		}

		static List<GameObject> Hierarchy(GameObject root) {
			List<GameObject> list = new List<GameObject>();
			AddHierarchy(root, list);
			return list;
		}

		static void AddHierarchy(GameObject go, List<GameObject> list) {
			list.Add(go);
			foreach (Transform t in go.m_Transform.m_Children.ToArray()) AddHierarchy(t.m_GameObject, list);
		}

		// ---------- activation and messages ----------

		internal static void Refresh(GameObject go) {
			if (s_Suspend > 0) return;
			foreach (GameObject g in Hierarchy(go)) {
				foreach (Component c in g.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null)) RefreshBehaviour(mb);
				}
			}
		}

		internal static void RefreshBehaviour(MonoBehaviour mb) {
			if (s_Suspend > 0 || mb.m_Destroyed) return;
			if (mb.m_GameObject.activeInHierarchy && !mb.m_Awoken) {
				mb.m_Awoken = true;
				Call(mb, "Awake");
				if (mb.m_Destroyed) return;
			}
			bool active = mb.m_GameObject.activeInHierarchy;
			bool on = active && mb.m_Enabled && mb.m_Awoken;
			if (on && !mb.m_OnState) {
				mb.m_OnState = true;
				Call(mb, "OnEnable");
			} else if (!on && mb.m_OnState) {
				mb.m_OnState = false;
				Call(mb, "OnDisable");
			}
			if (!mb.m_GameObject.activeInHierarchy) StopAll(mb);
		}

		static MethodInfo FindMethod(Type type, string name, int argc) {
			string key = type.AssemblyQualifiedName + ":" + name + ":" + argc;
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(AllInstance)) {
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
				}
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}

		internal static object Call(MonoBehaviour mb, string name, params object[] args) {
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return null;
			try {
				return m.Invoke(mb, args);
			} catch (TargetInvocationException e) {
				ReportError(e.InnerException ?? e);
			} catch (ArgumentException e) {
				ReportError(e);
			}
			return null;
		}

		static void ReportError(Exception e) {
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}

		// ---------- coroutines ----------

		internal static IEnumerator InvokeForEnumerator(MonoBehaviour mb, string name, object value) {
			MethodInfo m = FindMethod(mb.GetType(), name, 1);
			object[] args = new object[] { value };
			if (m == null || value == null && FindMethod(mb.GetType(), name, 0) != null) {
				m = FindMethod(mb.GetType(), name, 0);
				args = new object[0];
			}
			if (m == null) return null;
			try {
				return m.Invoke(mb, args) as IEnumerator;
			} catch (TargetInvocationException e) {
				ReportError(e.InnerException ?? e);
			}
			return null;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method) {
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_Method = method ?? MethodName(routine);
			owner.m_Coroutines.Add(co);
			s_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		static string MethodName(IEnumerator routine) {
			string n = routine.GetType().Name;
			int open = n.IndexOf('<'), close = n.IndexOf('>');
			return open >= 0 && close > open ? n.Substring(open + 1, close - open - 1) : n;
		}

		internal static void StopCoroutine(Coroutine co) {
			co.m_Done = true;
			s_Coroutines.Remove(co);
			co.m_Owner.m_Coroutines.Remove(co);
		}

		static void StopAll(MonoBehaviour mb) {
			foreach (Coroutine co in mb.m_Coroutines.ToArray()) StopCoroutine(co);
		}

		static void Advance(Coroutine co) {
			if (co.m_Done) return;
			bool moved;
			try {
				moved = co.m_Routine.MoveNext();
			} catch (Exception e) {
				ReportError(e);
				moved = false;
			}
			if (co.m_Done) return;
			if (!moved) {
				StopCoroutine(co);
				return;
			}
			object y = co.m_Routine.Current;
			co.m_YieldFrame = Time.frameCount;
			co.m_YieldInEndOfFrame = s_InEndOfFrame;
			IEnumerator nested = y as IEnumerator;
			if (nested != null) y = StartCoroutine(co.m_Owner, nested, null);
			WaitForSeconds w = y as WaitForSeconds;
			if (w != null) co.m_WaitUntil = Time.time + w.m_Seconds;
			co.m_Wait = y;
		}

		static bool Ready(Coroutine co, bool endOfFrame) {
			object y = co.m_Wait;
			if (y is WaitForEndOfFrame) return endOfFrame && (Time.frameCount > co.m_YieldFrame || !co.m_YieldInEndOfFrame);
			if (endOfFrame) return false;
			if (y is Coroutine) return ((Coroutine)y).m_Done;
			if (y is WWW) return ((WWW)y).isDone;
			if (y is WaitForSeconds) return Time.frameCount > co.m_YieldFrame && Time.time >= co.m_WaitUntil - 0.00001f;
			return Time.frameCount > co.m_YieldFrame;
		}

		static void RunCoroutines(bool endOfFrame) {
			foreach (Coroutine co in s_Coroutines.ToArray()) {
				if (co.m_Done || co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) continue;
				if (Ready(co, endOfFrame)) Advance(co);
			}
		}

		// ---------- destruction ----------

		internal static void DestroyLater(Object obj, float delay) {
			if (Object.IsNull(obj)) return;
			if (delay > 0f) s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
			else s_PendingDestroy.Add(obj);
		}

		static void FlushDestroy() {
			while (s_PendingDestroy.Count > 0) {
				Object[] list = s_PendingDestroy.ToArray();
				s_PendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object obj) {
			if (Object.IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (!ReferenceEquals(go, null)) {
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if (!ReferenceEquals(c, null)) {
				if (c is Transform) {
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DestroyComponent(c);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject go) {
			List<GameObject> all = Hierarchy(go);
			foreach (GameObject g in all) {
				foreach (Component c in g.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null) && !mb.m_Destroyed && mb.m_OnState) {
						mb.m_OnState = false;
						Call(mb, "OnDisable");
					}
				}
			}
			foreach (GameObject g in all) {
				foreach (Component c in g.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null) && !mb.m_Destroyed && mb.m_Awoken) Call(mb, "OnDestroy");
				}
			}
			foreach (GameObject g in all) {
				foreach (Component c in g.m_Components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (!ReferenceEquals(mb, null)) StopAll(mb);
					c.m_Destroyed = true;
					s_Components.Remove(c);
				}
				g.m_Destroyed = true;
				s_Objects.Remove(g);
			}
			Transform p = go.m_Transform.m_Parent;
			if (!ReferenceEquals(p, null)) p.m_Children.Remove(go.m_Transform);
		}

		static void DestroyComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if (!ReferenceEquals(mb, null)) {
				if (mb.m_OnState) {
					mb.m_OnState = false;
					Call(mb, "OnDisable");
				}
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				StopAll(mb);
			}
			c.m_Destroyed = true;
			c.m_GameObject.m_Components.Remove(c);
			s_Components.Remove(c);
		}

		// ---------- cloning ----------

		internal static Object Clone(Object original) {
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (ReferenceEquals(go, null) && ReferenceEquals(comp, null)) {
				Object copy = original.ShallowCopy();
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			GameObject src = ReferenceEquals(go, null) ? comp.m_GameObject : go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			s_Suspend++;
			try {
				root = CloneObject(src, null, map);
				root.m_Name = src.m_Name + "(Clone)";
				root.m_Transform.m_LocalPosition = src.m_Transform.position;
				root.m_Transform.m_LocalRotation = src.m_Transform.rotation;
				foreach (KeyValuePair<Object, Object> p in map) {
					Component from = p.Key as Component;
					if (!ReferenceEquals(from, null) && !(from is Transform)) CopyFields(from, (Component)p.Value, map);
				}
			} finally {
				s_Suspend--;
			}
			Refresh(root);
			return ReferenceEquals(go, null) ? map[comp] : root;
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject(src.m_Name);
			g.layer = src.layer;
			g.tag = src.tag;
			g.hideFlags = src.hideFlags;
			g.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = g;
			map[src.m_Transform] = g.m_Transform;
			g.m_Transform.m_LocalPosition = src.m_Transform.m_LocalPosition;
			g.m_Transform.m_LocalRotation = src.m_Transform.m_LocalRotation;
			g.m_Transform.m_LocalScale = src.m_Transform.m_LocalScale;
			if (!ReferenceEquals(parent, null)) {
				g.m_Transform.m_Parent = parent;
				parent.m_Children.Add(g.m_Transform);
			}
			foreach (Component c in src.m_Components) {
				if (c.m_Destroyed || c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform t in src.m_Transform.m_Children) {
				if (!t.m_Destroyed) CloneObject(t.m_GameObject, g.m_Transform, map);
			}
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType) {
				bool isEngine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(AllInstance)) {
					if (NotSerialized(f) || f.IsInitOnly || f.IsLiteral) continue;
					if (!isEngine && !IsSerialized(f)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
		}

		static bool IsEngineType(Type t) {
			return t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		static bool NotSerialized(FieldInfo f) {
			return (f.Attributes & FieldAttributes.NotSerialized) != 0;
		}

		static bool IsSerialized(FieldInfo f) {
			return f.IsPublic && !NotSerialized(f) && !f.IsInitOnly && !f.IsLiteral && !f.IsStatic && IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.Namespace == "UnityEngine") return t.IsValueType;
			return (t.Attributes & TypeAttributes.Serializable) != 0 && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth) {
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) {
				Object m;
				return map.TryGetValue(o, out m) ? m : o;
			}
			Type t = v.GetType();
			if (t.IsArray) {
				Array a = (Array)v;
				if (a.Rank != 1) return v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (t.IsClass && depth < 8 && IsSerializableType(t) && t != typeof(string)) {
				object n;
				try {
					n = Activator.CreateInstance(t, true);
				} catch (MissingMethodException) {
					n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				}
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public)) {
					if (!NotSerialized(f) && !f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				}
				return n;
			}
			return v;
		}

		// ---------- scene-data placeholders ----------

		/// <summary>Fills each null serialized engine-object field of the components under root with a blank placeholder.</summary>
		public static void FillPlaceholders(GameObject root) {
			s_Suspend++;
			try {
				Fill(root, 0);
			} finally {
				s_Suspend--;
			}
			Refresh(root);
		}

		static void Fill(GameObject root, int depth) {
			foreach (GameObject go in Hierarchy(root)) {
				foreach (Component c in go.m_Components.ToArray()) {
					if (c.m_Destroyed) continue;
					Animation anim = c as Animation;
					if (!ReferenceEquals(anim, null) && ReferenceEquals(anim.m_Clip, null)) anim.m_Clip = (AnimationClip)CreateAsset(typeof(AnimationClip), go.m_Name);
					for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType) {
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
							if (!IsSerialized(f) || !typeof(Object).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(HideInInspector), false)) continue;
							if (!ReferenceEquals(f.GetValue(c), null)) continue;
							Object v = MakePlaceholder(f, c, depth);
							if (!ReferenceEquals(v, null)) f.SetValue(c, v);
						}
					}
				}
			}
		}

		static Object MakePlaceholder(FieldInfo f, Component owner, int depth) {
			Type ft = f.FieldType;
			bool template = f.Name.StartsWith("p_") || s_TemplateFields.Contains(f.DeclaringType.Name + "." + f.Name);
			if (ft == typeof(GameObject) || ft == typeof(Transform)) {
				GameObject g = NewPlaceholderObject(f.Name, owner, template);
				return ft == typeof(Transform) ? (Object)g.m_Transform : g;
			}
			if (typeof(Component).IsAssignableFrom(ft)) {
				if (ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) return null;
				// A field of the owner's own game type links two objects at run time; no scene sets it.
				if (!IsEngineType(ft) && ft.IsInstanceOfType(owner)) return null;
				if (!template && !IsEngineType(ft) && !owner.m_GameObject.IsTemplate) {
					foreach (Component c in s_Components) {
						if (!c.m_Destroyed && ft.IsInstanceOfType(c) && !c.m_GameObject.IsTemplate) return c;
					}
				}
				if (depth >= PlaceholderDepth) return null;
				GameObject g = NewPlaceholderObject(f.Name, owner, template);
				Component nc = g.AddComponent(ft);
				Fill(g, depth + 1);
				return nc;
			}
			if (ft.IsAbstract || ft == typeof(Object)) return null;
			return CreateAsset(ft, f.Name);
		}

		static GameObject NewPlaceholderObject(string name, Component owner, bool template) {
			GameObject g = new GameObject(name);
			if (template) g.m_Template = true;
			else g.m_Transform.SetParent(owner.m_GameObject.m_Transform, false);
			return g;
		}

		internal static Object CreateAsset(Type t, string name) {
			Object a = (Object)Activator.CreateInstance(t, true);
			a.m_Name = name;
			return a;
		}

		// ---------- resources ----------

		internal static Object LoadResource(Type t, string name) {
			string key = t.FullName + "|" + name;
			Object found;
			if (s_Resources.TryGetValue(key, out found) && !found.m_Destroyed) return found;
			if (t == typeof(TextAsset)) {
				TextAsset ta = new TextAsset(ReadResourceText(name) ?? "");
				ta.m_Name = name;
				found = ta;
			} else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) {
				GameObject g = CreateTemplate(name);
				Component c = t == typeof(GameObject) ? null : g.AddComponent(t);
				s_Suspend++;
				try {
					Fill(g, 0);
				} finally {
					s_Suspend--;
				}
				found = ReferenceEquals(c, null) ? (Object)g : c;
			} else {
				found = CreateAsset(t, name);
			}
			s_Resources[key] = found;
			return found;
		}

		static string ReadResourceText(string name) {
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string path = Path.Combine(dir, name);
			if (File.Exists(path)) return File.ReadAllText(path);
			string sub = Path.GetDirectoryName(path);
			if (!Directory.Exists(sub)) return null;
			foreach (string file in Directory.GetFiles(sub, Path.GetFileName(name) + ".*")) {
				if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(name) && !file.EndsWith(".meta")) return File.ReadAllText(file);
			}
			return null;
		}
	}

	public static class Time {
		static double s_Time, s_Realtime;

		public static float timeScale = 1f;
		/// <summary>
		/// deltaTime is always FixedStep times timeScale, so it is the same on every frame (1/30 by
		/// default). Unity's value comes from the measured length of the last frame.
		/// </summary>
		public static float deltaTime { get { return EngineHost.FixedStep * timeScale; } }
		public static float time { get { return (float)s_Time; } }
		/// <summary>
		/// realtimeSinceStartup grows by FixedStep on each Step, however much wall-clock time has
		/// passed. Unity reports real elapsed time, which is also unaffected by timeScale.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float step) {
			frameCount++;
			s_Realtime += step;
			s_Time += (double)step * timeScale;
		}

		internal static void Reset() {
			s_Time = 0;
			s_Realtime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Application {
		internal static int s_LoadedLevel = -1;
		internal static string s_LoadedLevelName = "";

		/// <summary>
		/// platform, internetReachability and systemLanguage return the settable EngineHost fields,
		/// which default to LinuxEditor, LAN and English. Unity reads them from the running device.
		/// </summary>
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
		public static SystemLanguage systemLanguage { get { return EngineHost.SystemLanguage; } }
		/// <summary>
		/// identifier returns the settable EngineHost.Identifier, not an identifier taken from the
		/// built player as in Unity.
		/// </summary>
		public static string identifier { get { return EngineHost.Identifier; } }
		/// <summary>
		/// persistentDataPath returns PlayerPrefs.DataPath, not the per-platform folder that Unity
		/// chooses.
		/// </summary>
		public static string persistentDataPath { get { return PlayerPrefs.DataPath; } }
		/// <summary>
		/// isPlaying is always true in this stub. In Unity it is false in edit mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// targetFrameRate is only stored. Frames here run only when Step is called, whereas Unity
		/// uses this value to limit its frame rate.
		/// </summary>
		public static int targetFrameRate { get; set; } = -1;
		public static int loadedLevel { get { return s_LoadedLevel; } }
		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		public static void LoadLevel(int index) {
			EngineHost.RequestLoad(index);
		}

		public static void LoadLevel(string name) {
			EngineHost.RequestLoad(name);
		}

		/// <summary>
		/// OpenURL records the address in EngineHost.OpenedUrls and logs it. Unity opens the
		/// address in the system browser or handler.
		/// </summary>
		public static void OpenURL(string url) {
			EngineHost.OpenedUrls.Add(url);
			Debug.Log("OpenURL: " + url);
		}

		/// <summary>
		/// Quit only sets EngineHost.QuitRequested and logs. Frames keep running while a caller
		/// keeps calling Step, whereas Unity shuts the player down.
		/// </summary>
		public static void Quit() {
			EngineHost.QuitRequested = true;
			Debug.Log("Application.Quit");
		}
	}
}
