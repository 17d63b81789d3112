// Part of the engine stand-in (UnityEngine): trigger overlaps between BoxColliders (world boxes without rotation), sending OnTriggerEnter/OnTriggerExit once per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static partial class EngineHost {
		static readonly Dictionary<long, Collider[]> s_Overlaps = new Dictionary<long, Collider[]>();

		/// <summary>Number of collider pairs now overlapping (for tests).</summary>
		public static int OverlapCount { get { return s_Overlaps.Count; } }

		static void ClearOverlaps() {
			s_Overlaps.Clear();
		}

		static bool Live(Collider c) {
			return !c.m_Destroyed && c.enabled && c.m_GameObject.activeInHierarchy;
		}

		static void WorldBox(BoxCollider b, out Vector3 min, out Vector3 max) {
			Transform t = b.m_GameObject.m_Transform;
			Vector3 s = t.lossyScale;
			Vector3 c = t.position + Vector3.Scale(b.center, s);
			Vector3 e = Vector3.Scale(b.size, s);
			Vector3 h = new Vector3(Math.Abs(e.x) * 0.5f, Math.Abs(e.y) * 0.5f, Math.Abs(e.z) * 0.5f);
			min = c - h;
			max = c + h;
		}

		static bool IsAncestor(Transform a, Transform b) {
			for (Transform p = b.m_Parent; !ReferenceEquals(p, null); p = p.m_Parent) if (ReferenceEquals(p, a)) return true;
			return false;
		}

		static void SendTrigger(Collider to, Collider other, string message) {
			if (!to.m_GameObject.m_Destroyed && to.m_GameObject.activeInHierarchy) SendMessage(to.m_GameObject, message, other);
		}

		/// <summary>Compares this frame's box overlaps with the last frame's: new pairs get OnTriggerEnter, pairs that moved apart OnTriggerExit.</summary>
		static void UpdateTriggers() {
			List<BoxCollider> boxes = new List<BoxCollider>();
			foreach (Component c in s_Components) {
				BoxCollider b = c as BoxCollider;
				if (!ReferenceEquals(b, null) && Live(b)) boxes.Add(b);
			}
			int n = boxes.Count;
			Vector3[] min = new Vector3[n], max = new Vector3[n];
			for (int i = 0; i < n; i++) WorldBox(boxes[i], out min[i], out max[i]);
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < n; i++) {
				for (int j = i + 1; j < n; j++) {
					BoxCollider a = boxes[i], b = boxes[j];
					if (ReferenceEquals(a.m_GameObject, b.m_GameObject)) continue;
					if (IsAncestor(a.m_GameObject.m_Transform, b.m_GameObject.m_Transform) || IsAncestor(b.m_GameObject.m_Transform, a.m_GameObject.m_Transform)) continue;
					// Any two live BoxColliders whose boxes overlap by more than a touching face
					// count as a pair, and no isTrigger flag or Rigidbody is checked. Unity sends
					// OnTriggerEnter and OnTriggerExit only when one collider of the pair is a
					// trigger and one of them has a Rigidbody.
					if (min[i].x >= max[j].x || min[j].x >= max[i].x || min[i].y >= max[j].y || min[j].y >= max[i].y || min[i].z >= max[j].z || min[j].z >= max[i].z) continue;
					bool order = a.m_Id < b.m_Id;
					Collider lo = order ? a : b, hi = order ? b : a;
					now[((long)lo.m_Id << 32) | (uint)hi.m_Id] = new Collider[] { lo, hi };
				}
			}
			List<Collider[]> ended = new List<Collider[]>();
			foreach (KeyValuePair<long, Collider[]> p in s_Overlaps) if (!now.ContainsKey(p.Key)) ended.Add(p.Value);
			List<Collider[]> started = new List<Collider[]>();
			foreach (KeyValuePair<long, Collider[]> p in now) if (!s_Overlaps.ContainsKey(p.Key)) started.Add(p.Value);
			s_Overlaps.Clear();
			foreach (KeyValuePair<long, Collider[]> p in now) s_Overlaps[p.Key] = p.Value;
			foreach (Collider[] pair in ended) {
				// As in the engine, a collider switched off, deactivated or destroyed sends no exit.
				if (!Live(pair[0]) || !Live(pair[1])) continue;
				SendTrigger(pair[0], pair[1], "OnTriggerExit");
				SendTrigger(pair[1], pair[0], "OnTriggerExit");
			}
			foreach (Collider[] pair in started) {
				SendTrigger(pair[0], pair[1], "OnTriggerEnter");
				SendTrigger(pair[1], pair[0], "OnTriggerEnter");
			}
		}
	}
}
