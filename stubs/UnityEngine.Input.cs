// Stand-in for the engine (UnityEngine): input fed by the host, pointer hits, cameras and the screen (nothing is rendered).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static partial class EngineHost {
		static readonly List<KeyValuePair<Vector2, Transform>> s_Hits = new List<KeyValuePair<Vector2, Transform>>();

		/// <summary>Pointer position (screen pixels) and left button state; Down/Up show in the next frame that sees the change.</summary>
		public static void SetMouse(Vector3 position, bool down) {
			Input.s_MousePosition = position;
			Input.s_Buttons[0] = down;
		}

		/// <summary>Current touches (none when called with no positions); a touch's phase is Began in its first frame.</summary>
		public static void SetTouches(params Vector2[] positions) {
			Input.s_TouchPositions = positions ?? new Vector2[0];
		}

		public static void SetKey(KeyCode key, bool down) {
			if (down) Input.s_Keys.Add(key);
			else Input.s_Keys.Remove(key);
		}

		public static void SetAcceleration(Vector3 acceleration) {
			Input.s_Acceleration = acceleration;
		}

		/// <summary>Physics2D.Raycast from this screen point (within 1 px) hits target while it is active in the hierarchy (and its 2D colliders, if any, are enabled).</summary>
		public static void RegisterHit(Vector2 screenPos, Transform target) {
			s_Hits.Add(new KeyValuePair<Vector2, Transform>(screenPos, target));
		}

		public static void ClearHits() {
			s_Hits.Clear();
		}

		internal static Transform HitAt(Vector2 p) {
			for (int i = s_Hits.Count - 1; i >= 0; i--) {
				Vector2 h = s_Hits[i].Key;
				Transform t = s_Hits[i].Value;
				if (Math.Abs(h.x - p.x) > 1f || Math.Abs(h.y - p.y) > 1f) continue;
				if (Object.IsNull(t) || !t.m_GameObject.activeInHierarchy) continue;
				// Unity counts a hit only on an object with an enabled 2D collider. Here an object
				// with no BoxCollider2D still counts. Other collider types are ignored, and an
				// object with several boxes is hit if any one is enabled.
				bool any = true;
				foreach (Component c in t.m_GameObject.m_Components) {
					BoxCollider2D b = c as BoxCollider2D;
					if (ReferenceEquals(b, null)) continue;
					if (b.enabled) { any = true; break; }
					any = false;
				}
				if (!any) continue;
				return t;
			}
			return null;
		}

		static void BeginInputFrame() {
			Input.BeginFrame();
		}

		static void ResetInput() {
			Input.Reset();
			s_Hits.Clear();
		}
	}

	public static class Input {
		internal static Vector3 s_MousePosition;
		internal static bool[] s_Buttons = new bool[3];
		static bool[] s_Prev = new bool[3];
		static bool[] s_Down = new bool[3];
		static bool[] s_Up = new bool[3];
		internal static HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
		internal static Vector2[] s_TouchPositions = new Vector2[0];
		static Touch[] s_Touches = new Touch[0];
		internal static Vector3 s_Acceleration;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static Vector3 acceleration { get { return s_Acceleration; } }
		public static int touchCount { get { return s_Touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

		public static bool GetMouseButtonDown(int button) {
			return s_Down[button];
		}

		public static bool GetMouseButtonUp(int button) {
			return s_Up[button];
		}

		public static bool GetKey(KeyCode key) {
			return s_PrevKeys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key) {
			return s_KeysDown.Contains(key);
		}

		internal static void BeginFrame() {
			for (int i = 0; i < s_Buttons.Length; i++) {
				s_Down[i] = s_Buttons[i] && !s_Prev[i];
				s_Up[i] = !s_Buttons[i] && s_Prev[i];
				s_Prev[i] = s_Buttons[i];
			}
			s_KeysDown.Clear();
			foreach (KeyCode k in s_Keys) if (!s_PrevKeys.Contains(k)) s_KeysDown.Add(k);
			s_PrevKeys = new HashSet<KeyCode>(s_Keys);
			Touch[] old = s_Touches;
			s_Touches = new Touch[s_TouchPositions.Length];
			// Unity reports Ended in the frame a finger lifts. This stub matches touches to the
			// previous frame only by index, and a lifted finger simply drops out, so no touch ever
			// gets Ended or Canceled.
			for (int i = 0; i < s_Touches.Length; i++) {
				Touch t = new Touch();
				t.fingerId = i;
				t.position = s_TouchPositions[i];
				if (i < old.Length) {
					t.deltaPosition = new Vector2(t.position.x - old[i].position.x, t.position.y - old[i].position.y);
					t.phase = t.deltaPosition.x == 0f && t.deltaPosition.y == 0f ? TouchPhase.Stationary : TouchPhase.Moved;
				} else {
					t.phase = TouchPhase.Began;
				}
				s_Touches[i] = t;
			}
		}

		internal static void Reset() {
			s_MousePosition = new Vector3(0f, 0f, 0f);
			s_Buttons = new bool[3];
			s_Prev = new bool[3];
			s_Down = new bool[3];
			s_Up = new bool[3];
			s_Keys.Clear();
			s_PrevKeys.Clear();
			s_KeysDown.Clear();
			s_TouchPositions = new Vector2[0];
			s_Touches = new Touch[0];
			s_Acceleration = new Vector3(0f, 0f, 0f);
			multiTouchEnabled = true;
		}
	}

	public enum TouchPhase {
		Began, Moved, Stationary, Ended, Canceled
	}

	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public static class Physics {
		public static bool queriesHitTriggers { get; set; } = true;
	}

	public static class Physics2D {
		public static bool queriesHitTriggers { get; set; } = true;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) {
			RaycastHit2D hit = new RaycastHit2D();
			// Unity casts along direction through the physics scene. This stub ignores direction
			// and queriesHitTriggers and only returns what RegisterHit placed within 1 px of
			// origin.
			Transform t = EngineHost.HitAt(origin);
			if (!ReferenceEquals(t, null)) {
				hit.m_Transform = t;
				hit.point = origin;
			}
			return hit;
		}
	}

	public struct RaycastHit2D {
		internal Transform m_Transform;

		public Transform transform { get { return m_Transform; } }
		public Vector2 point { get; set; }

		public static implicit operator bool(RaycastHit2D hit) {
			return !ReferenceEquals(hit.m_Transform, null);
		}
	}

	public class Camera : Behaviour {
		/// <summary>The first enabled camera, active in the hierarchy, tagged "MainCamera".</summary>
		public static Camera main {
			get {
				foreach (Component c in EngineHost.FindComponents(typeof(Camera))) {
					Camera cam = (Camera)c;
					if (cam.enabled && cam.m_GameObject.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			// Unity projects through the camera, but this stub returns the point unchanged.
			return position;
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position) {
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}
	}

	public static class Screen {
		/// <summary>
		/// These are fixed values, not the real display's as in Unity.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 320f; } }
		public static Rect safeArea { get { return new Rect(0f, 0f, width, height); } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
