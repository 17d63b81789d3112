// Stand-in for the engine (UnityEngine): assets and the components that show them (materials, textures, text meshes, renderers, colliders, animation, particles, Resources); they keep state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		internal Shader() {
		}

		/// <summary>
		/// This is always true in this stub; in Unity it depends on the graphics hardware.
		/// </summary>
		public bool isSupported { get { return true; } }

		/// <summary>
		/// Any name gives a shader in this stub, created on the first request and reused after
		/// that; Unity returns null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) {
			Shader s;
			if (!s_Shaders.TryGetValue(name, out s)) {
				s = new Shader();
				s.m_Name = name;
				s_Shaders[name] = s;
			}
			return s;
		}
	}

	public class Material : Object {
		Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

		internal Material() {
		}

		public Material(Shader shader) {
			this.shader = shader;
			m_Name = "";
		}

		public Material(Material source) {
			m_Name = source.m_Name;
			shader = source.shader;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
			m_Textures = new Dictionary<string, Texture>(source.m_Textures);
			m_Floats = new Dictionary<string, float>(source.m_Floats);
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
			m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
			m_Scales = new Dictionary<string, Vector2>(source.m_Scales);
		}

		internal override Object ShallowCopy() {
			return new Material(this);
		}

		public Shader shader { get; set; }
		public string[] shaderKeywords { get; set; } = new string[0];
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public void SetTexture(string name, Texture value) {
			m_Textures[name] = value;
		}

		public Texture GetTexture(string name) {
			Texture t;
			return m_Textures.TryGetValue(name, out t) ? t : null;
		}

		public void SetFloat(string name, float value) {
			m_Floats[name] = value;
		}

		public float GetFloat(string name) {
			float f;
			return m_Floats.TryGetValue(name, out f) ? f : 0f;
		}

		public void SetColor(string name, Color value) {
			m_Colors[name] = value;
		}

		public Color GetColor(string name) {
			Color c;
			return m_Colors.TryGetValue(name, out c) ? c : Color.white;
		}

		public void SetTextureOffset(string name, Vector2 value) {
			m_Offsets[name] = value;
		}

		public Vector2 GetTextureOffset(string name) {
			Vector2 v;
			return m_Offsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f);
		}

		public void SetTextureScale(string name, Vector2 value) {
			m_Scales[name] = value;
		}

		public Vector2 GetTextureScale(string name) {
			Vector2 v;
			return m_Scales.TryGetValue(name, out v) ? v : new Vector2(1f, 1f);
		}

	}

	public class Texture : Object {
		public virtual int width { get; set; } = 64;
		public virtual int height { get; set; } = 64;
	}

	public class Texture2D : Texture {
		internal Texture2D() {
		}

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture {
		internal RenderTexture() {
		}

		public RenderTexture(int width, int height, int depth) {
			this.width = width;
			this.height = height;
		}
	}

	public static class Graphics {
		/// <summary>
		/// This stub copies nothing; Unity renders source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) {
		}
	}

	public class TextAsset : Object {
		public TextAsset() : this("") {
		}

		public TextAsset(string text) {
			this.text = text;
		}

		public string text { get; private set; }

		public override string ToString() {
			return text;
		}
	}

	public class Font : Object {
	}

	public enum FontStyle {
		Normal, Bold, Italic, BoldAndItalic
	}

	public enum TextAnchor {
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}

	public enum TextAlignment {
		Left, Center, Right
	}

	public static class Resources {
		/// <summary>A TextAsset from the Resources folder beside the assembly; otherwise a blank placeholder named name (a template object for GameObject and components).</summary>
		public static T Load<T>(string path) where T : Object {
			return (T)EngineHost.LoadResource(typeof(T), path);
		}

		public static void UnloadUnusedAssets() {
		}
	}

	public class Renderer : Component {
		Material m_Material;
		Material m_SharedMaterial;
		[NonSerialized] bool m_Instanced;
		bool m_HasBounds;
		Bounds m_Bounds;

		public bool enabled { get; set; } = true;

		public Material sharedMaterial {
			get {
				if (ReferenceEquals(m_SharedMaterial, null)) m_SharedMaterial = (Material)EngineHost.CreateAsset(typeof(Material), name);
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_Instanced = false; }
		}

		public Material material {
			get {
				if (!m_Instanced || ReferenceEquals(m_Material, null)) {
					m_Material = new Material(sharedMaterial);
					m_Material.m_Name = sharedMaterial.m_Name + " (Instance)";
					m_SharedMaterial = m_Material;
					m_Instanced = true;
				}
				return m_Material;
			}
			set { m_Material = value; m_SharedMaterial = value; m_Instanced = true; }
		}


		/// <summary>Set bounds are kept; otherwise a unit box at the object, or the estimated size of a TextMesh's text.</summary>
		public Bounds bounds {
			get {
				if (m_HasBounds) return m_Bounds;
				Vector3 s = transform.lossyScale;
				Vector3 size = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
				TextMesh tm = GetComponent<TextMesh>();
				if (!ReferenceEquals(tm, null)) {
					string[] lines = (tm.text ?? "").Split('\n');
					int longest = 0;
					foreach (string l in lines) longest = Math.Max(longest, l.Length);
					float unit = tm.characterSize * 0.1f * (tm.fontSize > 0 ? tm.fontSize : 13) / 13f;
					size = new Vector3(longest * unit * 0.6f * size.x, lines.Length * unit * tm.lineSpacing * size.y, 0f);
				}
				return new Bounds(transform.position, size);
			}
			set { m_Bounds = value; m_HasBounds = true; }
		}
	}

	public class MeshRenderer : Renderer {
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public float characterSize { get; set; } = 1f;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public bool richText { get; set; } = true;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	public class Collider : Component {
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider {
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
	}

	public class AnimationClip : Object {
		/// <summary>Length in seconds; a blank clip lasts 0.5 s.</summary>
		public float length { get; set; } = 0.5f;
		public WrapMode wrapMode { get; set; }
	}

	public enum WrapMode {
		Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8
	}

	public class AnimationState {
		internal AnimationClip m_Clip;
		public float length { get { return m_Clip.length; } }
	}

	public class Animation : Behaviour {
		internal AnimationClip m_Clip;
		List<AnimationClip> m_Clips = new List<AnimationClip>();
		[NonSerialized] Dictionary<string, AnimationState> m_States;
		[NonSerialized] AnimationClip m_Playing;
		[NonSerialized] float m_PlayStart;

		public WrapMode wrapMode { get; set; }

		public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

		/// <summary>The named clip (a blank one is added when the scene lacks it, as for missing art).</summary>
		public AnimationState this[string name] {
			// Unity returns null for a name that the Animation has no clip for.
			get { return State(FindClip(name)); }
		}

		AnimationClip FindClip(string name) {
			if (!ReferenceEquals(m_Clip, null) && m_Clip.name == name) return m_Clip;
			foreach (AnimationClip c in m_Clips) if (!ReferenceEquals(c, null) && c.name == name) return c;
			AnimationClip blank = (AnimationClip)EngineHost.CreateAsset(typeof(AnimationClip), name);
			m_Clips.Add(blank);
			return blank;
		}

		AnimationState State(AnimationClip c) {
			if (m_States == null) m_States = new Dictionary<string, AnimationState>();
			AnimationState s;
			if (!m_States.TryGetValue(c.name, out s)) {
				s = new AnimationState();
				s.m_Clip = c;
				m_States[c.name] = s;
			}
			return s;
		}

		public bool Play() {
			if (ReferenceEquals(m_Clip, null)) return false;
			m_Playing = m_Clip;
			m_PlayStart = Time.time;
			return true;
		}

		/// <summary>
		/// A name with no clip gets a blank clip and true in this stub; Unity plays nothing and
		/// returns false.
		/// </summary>
		public bool Play(string name) {
			m_Playing = FindClip(name);
			m_PlayStart = Time.time;
			return true;
		}

		public void Stop() {
			m_Playing = null;
		}

		/// <summary>Playing while the played clip's length has not passed (scaled time), always for a looping clip.</summary>
		public bool isPlaying {
			get {
				if (ReferenceEquals(m_Playing, null)) return false;
				if (wrapMode == WrapMode.Loop || m_Playing.wrapMode == WrapMode.Loop) return true;
				return Time.time - m_PlayStart < m_Playing.length;
			}
		}
	}

	public class ParticleSystem : Component {
		[NonSerialized] bool m_Playing;
		[NonSerialized] bool m_Paused;

		public void Play() {
			Play(true);
		}

		public void Play(bool withChildren) {
			m_Playing = true;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(false)) if (p != this) { p.m_Playing = true; p.m_Paused = false; }
		}

		public void Pause() {
			Pause(true);
		}

		/// <summary>
		/// withChildren is ignored, so only this system pauses, while Unity also pauses the child
		/// systems when it is true.
		/// </summary>
		public void Pause(bool withChildren) {
			if (m_Playing) m_Paused = true;
		}

		public void Stop() {
			Stop(true);
		}

		public void Stop(bool withChildren) {
			m_Playing = false;
			m_Paused = false;
			if (withChildren) foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(false)) p.m_Playing = false;
		}

	}
}
