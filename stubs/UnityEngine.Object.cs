// Stand-in for the engine (UnityEngine): the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// The allowDestroyingAssets argument is ignored in this stub, so it destroys the same way
	/// either way; in Unity, destroying an asset only goes ahead when this argument is true.
	/// </summary>
	public class Object {
		internal string m_Name = "";
		internal bool m_Destroyed;
		public HideFlags hideFlags { get; set; }

		public string name {
			get { Component c = this as Component; return !ReferenceEquals(c, null) && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.m_Name : m_Name; }
			set { Component c = this as Component; if (!ReferenceEquals(c, null) && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.m_Name = value; else m_Name = value; }
		}

		internal static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.m_Destroyed;
		}

		public static implicit operator bool(Object o) {
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			Object o = other as Object;
			if (ReferenceEquals(o, null) && other != null) return false;
			return this == o;
		}

		public override int GetHashCode() {
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		internal virtual Object ShallowCopy() {
			return (Object)MemberwiseClone();
		}

		public static Object Instantiate(Object original) {
			return EngineHost.Clone(original);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)EngineHost.Clone(original);
		}

		public static void Destroy(Object obj) {
			EngineHost.DestroyLater(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			EngineHost.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			EngineHost.DestroyNow(obj);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
			EngineHost.DestroyNow(obj);
		}

		public static Object FindObjectOfType(Type type) {
			foreach (Component c in EngineHost.FindComponents(type)) return c;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> list = new List<T>();
			foreach (Component c in EngineHost.FindComponents(typeof(T))) list.Add((T)(Object)c);
			return list.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Template;
		internal int m_Id;

		/// <summary>
		/// Any int is stored here, while Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity throws when the tag is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.Register(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				if (!m_ActiveSelf || m_Destroyed) return false;
				Transform p = m_Transform.m_Parent;
				return ReferenceEquals(p, null) ? !m_Template : p.m_GameObject.activeInHierarchy;
			}
		}

		internal bool IsTemplate {
			get {
				Transform t = m_Transform;
				while (!ReferenceEquals(t.m_Parent, null)) t = t.m_Parent;
				return t.m_GameObject.m_Template;
			}
		}

		public void SetActive(bool value) {
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineHost.Refresh(this);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in m_Components) {
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in m_Components) {
				if (!c.m_Destroyed && c is T) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list) {
			if (go.m_Destroyed || (!includeInactive && !go.m_ActiveSelf)) return;
			foreach (Component c in go.m_Components) {
				if (!c.m_Destroyed && c is T) list.Add((T)(object)c);
			}
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) Collect(child.m_GameObject, includeInactive, list);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			foreach (object a in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				RequireComponent r = (RequireComponent)a;
				foreach (Type t in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 }) {
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.Refresh(this);
			return c;
		}

		internal void Attach(Component c) {
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.Register(c);
		}
	}

	public class Component : Object {
		[NonSerialized] internal GameObject m_GameObject;
		[NonSerialized] internal int m_Id;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.m_Transform; } }

		public T GetComponent<T>() {
			return m_GameObject.GetComponent<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return m_GameObject.GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (!ReferenceEquals(mb, null)) EngineHost.RefreshBehaviour(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_OnState;
		[NonSerialized] internal List<Coroutine> m_Coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) {
			return EngineHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator e = EngineHost.InvokeForEnumerator(this, methodName, value);
			if (e == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return EngineHost.StartCoroutine(this, e, methodName);
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine co in m_Coroutines.ToArray()) {
				if (co.m_Method == methodName) EngineHost.StopCoroutine(co);
			}
		}

	}

	public class YieldInstruction {
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour m_Owner;
		internal IEnumerator m_Routine;
		internal string m_Method;
		internal bool m_Done;
		internal object m_Wait;
		internal int m_YieldFrame;
		internal float m_WaitUntil;
		internal bool m_YieldInEndOfFrame;

		internal Coroutine() {
		}
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float m_Seconds;

		public WaitForSeconds(float seconds) {
			m_Seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	public class Transform : Component {
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal List<Transform> m_Children = new List<Transform>();
		[NonSerialized] internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		[NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		internal Transform() {
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale {
			get { return ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 position {
			get { return ReferenceEquals(m_Parent, null) ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = ReferenceEquals(m_Parent, null) ? value : Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }

		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root {
			get { Transform t = this; while (!ReferenceEquals(t.m_Parent, null)) t = t.m_Parent; return t; }
		}

		public int childCount { get { return m_Children.Count; } }

		public void SetParent(Transform p, bool worldPositionStays) {
			if (ReferenceEquals(p, m_Parent)) return;
			bool wasActive = m_GameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (!ReferenceEquals(p, null)) p.m_Children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				m_LocalScale = ReferenceEquals(p, null) ? scale : Div(scale, p.lossyScale);
			}
			if (wasActive != m_GameObject.activeInHierarchy) EngineHost.Refresh(m_GameObject);
		}

		public Transform GetChild(int index) {
			return m_Children[index];
		}

		public Transform Find(string n) {
			Transform t = this;
			foreach (string part in n.Split('/')) {
				Transform found = null;
				foreach (Transform c in t.m_Children) {
					if (!c.m_Destroyed && c.name == part) { found = c; break; }
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p) {
			return Div(Inverse(rotation) * (p - position), lossyScale);
		}

		public void Translate(Vector3 translation) {
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z) {
			Translate(new Vector3(x, y, z));
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			if (len == 0f) return;
			double half = angle * Math.PI / 360.0;
			float s = (float)Math.Sin(half) / len;
			Quaternion q = new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		static Quaternion Inverse(Quaternion q) {
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			if (n == 0f) return Quaternion.identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Vector3 Div(Vector3 a, Vector3 b) {
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
