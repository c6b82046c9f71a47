// Stand-in for the engine's player loop, run by the host program: script callbacks, coroutines, Invoke, time and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Runs the scripts on a simulated clock of exactly FrameTime a frame instead of real time.
	/// Each Frame advances Time and calls Start on the behaviours not yet started. It then runs as
	/// many FixedUpdate and physics steps as the accumulated scaled time covers, followed by
	/// Update, due Invoke calls, coroutines, LateUpdate and end-of-frame coroutines. Last come the
	/// due destroys and any scene load requested during the frame. Scene builders registered by the
	/// host stand in for scene files, and the root objects a builder creates, with their children,
	/// get Awake and OnEnable once it returns.
	/// </summary>
	public static class EngineHost {
		public const float FrameTime = 0.02f;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<(Object target, float time)> delayedDestroys = new List<(Object, float)>();
		internal static bool building;
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly Dictionary<string, int> sceneIndex = new Dictionary<string, int>();
		static int pendingScene = -1;
		static float fixedAccumulator;
		internal static bool inFixedUpdate;
		internal static Scene activeScene;
		public static bool quit;

		internal class Invocation { public MonoBehaviour owner; public string method; public float time, repeat; }

		// Starts the engine afresh: no objects, time zero, PlayerPrefs read from the given folder.
		public static void Reset(string dataFolder) {
			objects.Clear(); coroutines.Clear(); invokes.Clear(); delayedDestroys.Clear();
			builders.Clear(); sceneIndex.Clear();
			pendingScene = -1; fixedAccumulator = 0; quit = false; building = false;
			activeScene = new Scene();
			Time.Reset();
			Input.Reset();
			Random.rng = new System.Random(1);
			// The screen and the settings that the game changes start as a fresh launch has them.
			Screen.SetResolution(1920, 1080, true);
			QualitySettings.SetQualityLevel(0);
			Application.targetFrameRate = -1;
			AudioListener.pause = false;
			RenderSettings.fog = false;
			Application.persistentDataPath = dataFolder;
			PlayerPrefs.Load();
		}

		public static void RegisterScene(int index, string name, Action build) {
			builders[index] = build;
			sceneIndex[name] = index;
		}
		internal static int SceneIndex(string name) => sceneIndex.TryGetValue(name, out int i) ? i : -1;
		internal static string SceneName(int index) => sceneIndex.FirstOrDefault(p => p.Value == index).Key;

		internal static void RequestLoad(int index) {
			// Throws for an index with no registered builder, whereas the engine logs an error and
			// loads nothing.
			if (!builders.ContainsKey(index)) throw new ArgumentException("Scene " + index + " is not registered");
			pendingScene = index;
		}
		public static void LoadScene(int index) {
			RequestLoad(index);
			LoadPending();
		}
		static void LoadPending() {
			if (pendingScene < 0) return;
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) go.DestroyNow();
			activeScene = new Scene { buildIndex = index, name = SceneName(index) };
			int first = objects.Count;
			building = true;
			try { builders[index](); } finally { building = false; }
			Wake(objects.Skip(first).Where(g => g.transform.parent == null).ToList().SelectMany(g => g.Hierarchy()).ToList());
		}

		// Every object of the scene, active or not, for the host to find.
		public static IEnumerable<GameObject> Objects() => objects.Where(g => !g.transform.root.gameObject.isAsset && !g.destroyed).ToList();

		// Keeps an object out of the scene as an asset (a prefab): it gets no callbacks and is not found.
		public static void MakeAsset(GameObject go) => go.isAsset = true;

		// Awake and OnEnable for the active components that have not woken yet.
		internal static void Wake(IEnumerable<GameObject> list) {
			var ready = list.ToList();
			foreach (GameObject go in ready)
				foreach (Component c in go.components.ToArray()) {
					if (!(c is Behaviour b) || !go.activeInHierarchy || b.destroyed) continue;
					if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
				}
			foreach (GameObject go in ready)
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b && b.awoken && b.enabled && go.activeInHierarchy && !b.destroyed) Call(b, "OnEnable");
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo Method(Type type, string name, int args) {
			if (methods.TryGetValue((type, name, args), out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[(type, name, args)] = m;
		}
		// Calls a script method by name, with or without its one argument, as the engine's messages do.
		internal static void Call(Component c, string name, object arg = null) {
			MethodInfo m = Method(c.GetType(), name, 1) ?? Method(c.GetType(), name, 0);
			if (m == null) return;
			try {
				object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static IEnumerable<T> ActiveComponents<T>() =>
			objects.ToList().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList()).OfType<T>();

		static IEnumerable<Behaviour> Running() =>
			ActiveComponents<Behaviour>().Where(b => b.enabled && b.awoken && !b.destroyed && b.gameObject.activeInHierarchy);

		// A behaviour activated after this frame's Start pass waits for its Start, next frame, before any update.
		static void Phase(string name) {
			foreach (Behaviour b in Running().Where(b => b.startDone).ToList())
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, name);
		}

		// One frame of the player loop.
		public static void Frame() {
			Time.Advance();
			foreach (Behaviour b in Running().Where(b => !b.startDone).ToList())
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) { b.startDone = true; Call(b, "Start"); }
			fixedAccumulator += Time.deltaTime;
			inFixedUpdate = true;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Phase("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			inFixedUpdate = false;
			Phase("Update");
			RunInvokes();
			StepCoroutines(false);
			Phase("LateUpdate");
			StepCoroutines(true);
			foreach (var d in delayedDestroys.Where(d => d.time <= Time.time).ToList()) { delayedDestroys.Remove(d); d.target.destroyPending = true; }
			foreach (GameObject go in objects.Where(g => g.destroyPending).ToList()) go.DestroyNow();
			foreach (GameObject go in objects.ToList())
				foreach (Component c in go.components.Where(c => c.destroyPending).ToList()) go.RemoveComponent(c);
			LoadPending();
		}

		public static void Run(float seconds) {
			for (float t = 0; t < seconds - 1e-4f && !quit; t += FrameTime) Frame();
		}

		static void RunInvokes() {
			foreach (Invocation i in invokes.Where(i => i.time <= Time.time + 1e-4f).ToList()) {
				if (i.owner == null) { invokes.Remove(i); continue; }
				if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
				Call(i.owner, i.method);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { owner = owner };
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		internal static void StopCoroutines(Object owner) =>
			coroutines.RemoveAll(c => c.owner == owner || c.owner.gameObject == owner || owner == null);

		static void StepCoroutines(bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToList()) {
				if (c.done || !coroutines.Contains(c)) continue;
				if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { coroutines.Remove(c); continue; }
				if (c.Ready(endOfFrame)) c.Step();
			}
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForSecondsRealtime : YieldInstruction {
		internal float seconds;
		public WaitForSecondsRealtime(float time) { seconds = time; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitingOn;
		float until;
		int frame = -1;

		internal bool Ready(bool endOfFrame) {
			switch (waitingOn) {
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return !endOfFrame && Time.time >= until - 1e-4f;
				case WaitForSecondsRealtime _: return !endOfFrame && Time.unscaledTime >= until - 1e-4f;
				case Coroutine other: return !endOfFrame && other.done;
				case WWW www: return !endOfFrame && www.isDone;
				default: return !endOfFrame && Time.frameCount > frame;
			}
		}

		internal void Step() {
			while (stack.Count > 0) {
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); more = false; stack.Clear(); break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				waitingOn = y;
				frame = Time.frameCount;
				if (y is WaitForSeconds w) until = Time.time + w.seconds;
				if (y is WaitForSecondsRealtime r) until = Time.unscaledTime + r.seconds;
				return;
			}
			done = true;
			EngineHost.coroutines.Remove(this);
		}
	}

	public static class Time {
		static float dt;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Counts simulated time, FrameTime a frame, not the wall clock that the engine reads.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float unscaledDeltaTime => EngineHost.FrameTime;
		/// <summary>
		/// Inside FixedUpdate this gives fixedDeltaTime times timeScale, whereas the engine gives
		/// fixedDeltaTime itself, so the two differ whenever timeScale is not 1.
		/// </summary>
		public static float deltaTime => EngineHost.inFixedUpdate ? fixedDeltaTime * timeScale : dt;
		public static int frameCount { get; private set; }
		internal static void Reset() { dt = 0; timeScale = 1; fixedDeltaTime = 0.02f; time = 0; unscaledTime = 0; frameCount = 0; }
		internal static void Advance() {
			frameCount++;
			dt = EngineHost.FrameTime * timeScale;
			time += dt;
			unscaledTime += EngineHost.FrameTime;
		}
	}

	// The input state, set by the host for what the player does.
	public static class Input {
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static int frame;
		public static Vector3 mousePosition;
		/// <summary>
		/// Always 0 here, since the host can feed in no touches, whereas the engine reports the
		/// screen's touches.
		/// </summary>
		public static int touchCount => 0;
		internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); axes.Clear(); mousePosition = Vector3.zero; }
		static void Sync() { if (frame < Time.frameCount) { frame = Time.frameCount; down.Clear(); up.Clear(); } }

		// Host side: press or release a key, a button ("Gear") or a mouse button ("mouse 0").
		public static void SetKey(string name, bool pressed) {
			if (frame <= Time.frameCount) { down.Clear(); up.Clear(); }
			frame = Time.frameCount + 1;
			if (pressed && held.Add(name)) down.Add(name);
			if (!pressed && held.Remove(name)) up.Add(name);
		}
		public static void SetAxis(string name, float value) => axes[name] = value;

		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKey(KeyCode key) => held.Contains(KeyName(key));
		public static bool GetKeyDown(string name) { Sync(); return down.Contains(name); }
		public static bool GetKeyUp(string name) { Sync(); return up.Contains(name); }
		public static bool GetButtonDown(string name) => GetKeyDown(name);
		/// <summary>
		/// Returns the value exactly as the host set it, with none of the smoothing the engine's
		/// input manager gives to key-driven axes.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static bool GetMouseButton(int button) => GetKey("mouse " + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown("mouse " + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp("mouse " + button);
		static string KeyName(KeyCode key) => key == KeyCode.LeftControl ? "left ctrl" : key.ToString().ToLowerInvariant();
	}

	public enum KeyCode { LeftControl }
}
