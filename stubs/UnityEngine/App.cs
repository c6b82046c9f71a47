// Stand-in for the engine's application services: Application, scenes, PlayerPrefs (kept in a file), Screen and settings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	/// <summary>
	/// Runs without a device: PlayerPrefs keeps its values in a tab-separated text file under
	/// persistentDataPath. EngineHost.Reset reads that file through Load, and every Set rewrites it
	/// at once, whereas the engine writes its values out on Save or on quit.
	/// </summary>
	public enum RuntimePlatform { WindowsEditor, IPhonePlayer, Android }

	public static class Application {
		// The game runs as on a phone; the host may choose another platform.
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath { get; internal set; } = ".";
		// Not installed from any store, so the game's install check stays in force.
		public static string installerName => null;
		public static bool genuine => true;
		public static int targetFrameRate = -1;
		public static int loadedLevel => EngineHost.activeScene.buildIndex;
		public static void LoadLevel(int index) => EngineHost.RequestLoad(index);
		/// <summary>
		/// Only prints the address and opens nothing, unlike the engine.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);
		public static void Quit() {
			Console.WriteLine("[quit]");
			EngineHost.quit = true;
		}
	}

	public struct Scene {
		public int buildIndex;
		public string name;
		public static bool operator ==(Scene a, Scene b) => a.buildIndex == b.buildIndex && a.name == b.name;
		public static bool operator !=(Scene a, Scene b) => !(a == b);
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

		internal static void Load() {
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] p = line.Split('\t');
				string key = Unescape(p[1]), v = Unescape(p[2]);
				values[key] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
			}
		}
		static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, values.Select(p =>
				(p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Escape(p.Key) + "\t" +
				Escape(Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}
		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s) {
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		static void Set(string key, object value) { values[key] = value; Save(); }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0);
		public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => values.ContainsKey(key);
	}

	public struct Resolution {
		public int width, height;
	}

	public static class Screen {
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static Rect safeArea => new Rect(0, 0, width, height);
		/// <summary>
		/// The fullscreen argument is ignored here, whereas the engine applies it.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class QualitySettings {
		public static int level { get; private set; }
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class RenderSettings {
		public static bool fog;
		public static Color fogColor, ambientLight;
		public static float fogDensity;
	}

	public static class ScreenCapture {
		// Nothing is drawn, so a capture is a blank image of the screen's size.
		// The game names the file with Windows separators, which the engine takes on any system.
		public static void CaptureScreenshot(string filename, int superSize) =>
			File.WriteAllBytes(filename.Replace('\\', Path.DirectorySeparatorChar), CaptureScreenshotAsTexture(superSize).EncodeToPNG());
		public static Texture2D CaptureScreenshotAsTexture(int superSize) => new Texture2D(Screen.width * superSize, Screen.height * superSize);
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static Scene GetActiveScene() => EngineHost.activeScene;
		public static Scene GetSceneByName(string name) => new Scene { name = name, buildIndex = EngineHost.SceneIndex(name) };
		public static void LoadScene(int index) => EngineHost.RequestLoad(index);
	}
}
