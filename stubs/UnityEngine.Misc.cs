// Stand-in for the engine (UnityEngine, UnityEngine.UI): PlayerPrefs, Debug, Random, WWW, the Android bridge, attributes, enums and device information.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public static partial class EngineHost {
		/// <summary>Sets Application.persistentDataPath (the folder is created) and reloads PlayerPrefs from it.</summary>
		public static void SetPersistentDataPath(string path) {
			PlayerPrefs.SetDataPath(path);
		}
	}

	/// <summary>Values kept in PlayerPrefs.txt under Application.persistentDataPath, written as each value is set.</summary>
	public static class PlayerPrefs {
		const string FileName = "PlayerPrefs.txt";
		static readonly Dictionary<string, KeyValuePair<char, string>> s_Values = new Dictionary<string, KeyValuePair<char, string>>();
		static string s_Dir;

		internal static string DataPath {
			get {
				if (s_Dir == null) {
					string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
					SetDataPath(string.IsNullOrEmpty(env) ? Path.Combine(Path.GetTempPath(), "engine-data") : env);
				}
				return s_Dir;
			}
		}

		internal static void SetDataPath(string path) {
			Directory.CreateDirectory(path);
			s_Dir = path;
			Reload();
		}

		internal static void Reload() {
			s_Values.Clear();
			string file = Path.Combine(DataPath, FileName);
			if (!File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file, Encoding.UTF8)) {
				string[] parts = line.Split('\t');
				if (parts.Length != 3 || parts[0].Length != 1) continue;
				s_Values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
			}
		}

		static void Write() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> p in s_Values) {
				sb.Append(p.Value.Key).Append('\t').Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value.Value)).Append('\n');
			}
			File.WriteAllText(Path.Combine(DataPath, FileName), sb.ToString(), Encoding.UTF8);
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}

		static void Set(string key, char type, string value) {
			if (s_Dir == null) _ = DataPath;
			KeyValuePair<char, string> v = new KeyValuePair<char, string>(type, value);
			KeyValuePair<char, string> old;
			// The file already holds an unchanged value.
			if (s_Values.TryGetValue(key, out old) && old.Equals(v)) return;
			s_Values[key] = v;
			// Unity keeps changes in memory until PlayerPrefs.Save or quit. This stub rewrites the
			// whole file each time a value changes.
			Write();
		}

		static string Get(string key, char type) {
			if (s_Dir == null) _ = DataPath;
			KeyValuePair<char, string> v;
			return s_Values.TryGetValue(key, out v) && v.Key == type ? v.Value : null;
		}

		public static int GetInt(string key) {
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue) {
			string v = Get(key, 'i');
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetInt(string key, int value) {
			Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key) {
			return GetFloat(key, 0f);
		}

		public static float GetFloat(string key, float defaultValue) {
			string v = Get(key, 'f');
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static void SetFloat(string key, float value) {
			Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static string GetString(string key) {
			return GetString(key, "");
		}

		public static string GetString(string key, string defaultValue) {
			return Get(key, 's') ?? defaultValue;
		}

		public static void SetString(string key, string value) {
			Set(key, 's', value ?? "");
		}
	}

	public static class Debug {
		static readonly object s_Lock = new object();

		static void Write(string prefix, object message) {
			lock (s_Lock) {
				Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
				Console.Out.Flush();
			}
		}

		public static void Log(object message) {
			Write("", message);
		}

		public static void LogWarning(object message) {
			Write("Warning: ", message);
		}

		public static void LogError(object message) {
			Write("Error: ", message);
		}
	}

	public static class Random {
		/// <summary>
		/// The generator starts from the fixed seed 0, so every run repeats the same sequence
		/// unless InitState is called. Unity seeds its generator at startup instead.
		/// </summary>
		static System.Random s_Rng = new System.Random(0);

		public static void InitState(int seed) {
			s_Rng = new System.Random(seed);
		}

		/// <summary>An int in [min, max); min when max &lt;= min.</summary>
		public static int Range(int min, int max) {
			return max <= min ? min : s_Rng.Next(min, max);
		}

		public static float Range(float min, float max) {
			// Unity treats max as inclusive. Here the draw comes from NextDouble, which is below
			// 1.
			return min + (float)s_Rng.NextDouble() * (max - min);
		}

		/// <summary>
		/// Unity's value includes both 0 and 1. NextDouble here stays below 1.
		/// </summary>
		public static float value { get { return (float)s_Rng.NextDouble(); } }

		public static Vector2 insideUnitCircle {
			get {
				while (true) {
					float x = Range(-1f, 1f), y = Range(-1f, 1f);
					if (x * x + y * y <= 1f) return new Vector2(x, y);
				}
			}
		}
	}

	/// <summary>A real HTTP request run in the background (GET, or POST of the form's fields); a failure sets error.</summary>
	public class WWW : IDisposable {
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool m_Done;
		string m_Text = "";
		string m_Error;
		byte[] m_Bytes = new byte[0];

		public WWW(string url, WWWForm form) {
			// For this address Unity would send a request, but this stub makes no network call.
			// The answer is built locally and the object is done at once.
			if (url.StartsWith(CrossPromoService.Address)) {
				m_Text = CrossPromoService.Answer(form == null ? new List<KeyValuePair<string, string>>() : form.m_Fields);
				m_Done = true;
				return;
			}
			Task.Run(async () => {
				try {
					HttpResponseMessage r = form == null ? await s_Client.GetAsync(url) : await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
					m_Bytes = await r.Content.ReadAsByteArrayAsync();
					m_Text = Encoding.UTF8.GetString(m_Bytes);
					if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				} catch (Exception e) {
					m_Error = e.Message;
				} finally {
					m_Done = true;
				}
			});
		}

		public bool isDone { get { return m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public string text { get { return m_Done ? m_Text : ""; } }

		/// <summary>
		/// This is empty, so a running request goes on to completion. Unity's Dispose aborts the
		/// download.
		/// </summary>
		public void Dispose() {
		}
	}

	public class WWWForm {
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) {
			m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i) {
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}
	}

	public class AndroidJavaException : Exception {
		public AndroidJavaException(string message) : base(message) {
		}
	}

	/// <summary>Answers the Java calls the game makes: Build.MANUFACTURER (EngineHost.DeviceManufacturer) and the installed packages (EngineHost.InstalledPackages).</summary>
	public class AndroidJavaObject : IDisposable {
		internal string m_Class;
		internal object m_Value;

		public AndroidJavaObject(string className, params object[] args) {
			m_Class = className;
		}

		static AndroidJavaObject Make(string kind, object value) {
			AndroidJavaObject o = new AndroidJavaObject(kind);
			o.m_Value = value;
			return o;
		}

		/// <summary>
		/// Unity forwards calls to the Java VM. This stub answers only the member paths listed
		/// below and throws AndroidJavaException for any other, and the constructor's arguments are
		/// ignored.
		/// </summary>
		object Answer(string member, object[] args) {
			switch (m_Class + "." + member) {
				case "android.os.Build.MANUFACTURER":
					return EngineHost.DeviceManufacturer;
				case "com.unity3d.player.UnityPlayer.currentActivity":
					return Make("android.app.Activity", null);
				case "android.app.Activity.getPackageManager":
					return Make("android.content.pm.PackageManager", null);
				case "android.content.pm.PackageManager.getInstalledPackages": {
					List<AndroidJavaObject> list = new List<AndroidJavaObject>();
					foreach (string p in EngineHost.InstalledPackages) list.Add(Make("android.content.pm.PackageInfo", p));
					return Make("java.util.List", list);
				}
				case "java.util.List.size":
					return ((List<AndroidJavaObject>)m_Value).Count;
				case "java.util.List.get":
					return ((List<AndroidJavaObject>)m_Value)[Convert.ToInt32(args[0])];
				case "android.content.pm.PackageInfo.packageName":
					return m_Value;
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + m_Class + "." + member);
		}

		public T Call<T>(string methodName, params object[] args) {
			return (T)Answer(methodName, args);
		}

		public T Get<T>(string fieldName) {
			return (T)Answer(fieldName, null);
		}

		public T GetStatic<T>(string fieldName) {
			return (T)Answer(fieldName, null);
		}

		/// <summary>
		/// This is empty. Unity releases the Java reference here.
		/// </summary>
		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;

		public HeaderAttribute(string header) {
			this.header = header;
		}
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute {
		public readonly float height;

		public SpaceAttribute(float height) {
			this.height = height;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	/// <summary>AddComponent adds the required components first when they are missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0, m_Type1, m_Type2;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute {
		public ContextMenu(string itemName) {
		}
	}

	public enum SystemLanguage {
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
		English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Hungarian = 18,
		Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26,
		Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34,
		Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public enum RuntimePlatform {
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16
	}

	public enum NetworkReachability {
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	[Flags]
	public enum HideFlags {
		None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32,
		DontSave = 52, HideAndDontSave = 61
	}

	public static class SystemInfo {
		/// <summary>
		/// These are fixed values, not read from the device as in Unity.
		/// </summary>
		public static string deviceModel { get { return "Desktop"; } }
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000001"; } }
		public static bool supportsImageEffects { get { return true; } }
	}

	public struct LayerMask {
		static readonly string[] s_Layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Traffic" };

		/// <summary>Built-in layers 0-5, "Traffic" = 8; -1 for other names.</summary>
		public static int NameToLayer(string layerName) {
			for (int i = 0; i < s_Layers.Length; i++) if (s_Layers[i] != "" && s_Layers[i] == layerName) return i;
			return -1;
		}
	}
}

namespace UnityEngine.UI {
	/// <summary>Only here so the namespace exists (imported, nothing used).</summary>
	public abstract class Graphic : Behaviour {
	}
}
