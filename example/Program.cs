using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The start: does the engine's part. It loads the main scene, runs the player loop and reads typed
// commands that stand for what a player does, until its input ends or the game quits.
public static class Program {
	public static void Main() {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Application.platform = Enum.Parse<RuntimePlatform>(Environment.GetEnvironmentVariable("TRUCK_PLATFORM") ?? "Android");
		Scenes.Start(Environment.GetEnvironmentVariable("TRUCK_DATA") ?? "PlayerData");
		EngineHost.Run(1);
		string line;
		while (!EngineHost.quit && (line = Console.ReadLine()) != null) {
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("? " + (e.InnerException ?? e).Message);
			}
		}
	}

	// One command; after each, the player loop runs a frame so the game sees it.
	public static void Run(string line) {
		List<string> w = Words(line);
		if (w.Count == 0 || w[0].StartsWith("#")) return;
		switch (w[0]) {
			case "press": Press(w[1], w[2], w.Skip(3).ToArray()); break;
			case "key": Input.SetKey(w[1], w[2] == "down"); break;
			case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); break;
			case "axis": Input.SetAxis(w[1], Number(w[2])); break;
			case "velocity": Find(w[1]).GetComponent<Rigidbody>().velocity = new Vector3(Number(w[2]), Number(w[3]), Number(w[4])); break;
			case "wait": EngineHost.Run(Number(w[1])); return;
			case "show": Show(); return;
			default: throw new ArgumentException("unknown command " + w[0]);
		}
		EngineHost.Frame();
	}

	// A UI button: a public method of a component on the named object, with numbers, texts or
	// "@object" (that object's component or the object itself) as its arguments.
	public static void Press(string objectName, string call, params string[] arguments) {
		string[] parts = call.Split('.');
		Component target = Find(objectName).GetComponents<Component>().First(c => c.GetType().Name == parts[0]);
		MethodInfo method = target.GetType().GetMethods().First(m => m.Name == parts[1] && m.GetParameters().Length == arguments.Length);
		object[] args = arguments.Select((a, i) => Argument(a, method.GetParameters()[i].ParameterType)).ToArray();
		object result = method.Invoke(target, args);
		if (result is System.Collections.IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
	}

	static object Argument(string text, Type type) {
		if (text.StartsWith("@")) {
			GameObject go = Find(text.Substring(1));
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
		}
		if (type == typeof(string)) return text;
		if (type == typeof(bool)) return text == "true" || text == "1";
		return Convert.ChangeType(Number(text), type, CultureInfo.InvariantCulture);
	}

	// An active object by name, else an inactive one.
	public static GameObject Find(string name) =>
		GameObject.Find(name) ?? EngineHost.Objects().FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no object " + name);

	// The screen: the menus open under the canvas (an empty fill shows nothing) and the texts that show.
	static void Show() {
		Console.WriteLine("-- screen at " + Time.time.ToString("F2") + " s, scene " + Application.loadedLevel);
		foreach (GameObject go in EngineHost.Objects().Where(g => g.activeInHierarchy)) {
			Image image = go.GetComponent<Image>();
			if (image != null && image.fillAmount > 0 && go.transform.parent != null && go.transform.parent.name == "Canvas") Console.WriteLine("menu  " + go.name);
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && text.text != "") Console.WriteLine("text  " + go.name + ": " + text.text);
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && !string.IsNullOrEmpty(label.text)) Console.WriteLine("label " + go.name + ": " + label.text);
		}
	}

	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	// Words split at spaces; "double quotes" keep a name with spaces together.
	static List<string> Words(string line) {
		var words = new List<string>();
		var current = new System.Text.StringBuilder();
		bool quoted = false, any = false;
		foreach (char c in line.Trim()) {
			if (c == '"') { quoted = !quoted; any = true; continue; }
			if (c == ' ' && !quoted) {
				if (any) words.Add(current.ToString());
				current.Clear(); any = false;
				continue;
			}
			current.Append(c); any = true;
		}
		if (any) words.Add(current.ToString());
		return words;
	}
}
