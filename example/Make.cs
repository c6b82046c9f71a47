using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

// What the scenes are made of: objects, UI, and blank placeholders for meshes, sounds, textures and materials.
public static class Make {
	public static GameObject Obj(string name, Transform parent = null, bool active = true) {
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
		Obj(name, parent, active).AddComponent<T>();

	// A UI object: it has a RectTransform.
	public static GameObject Ui(string name, Transform parent, bool active = true) {
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static Image Image(string name, Transform parent, bool active = true) => Ui(name, parent, active).AddComponent<Image>();

	public static Text Text(string name, Transform parent, string text = "", bool active = true) {
		Text t = Ui(name, parent, active).AddComponent<Text>();
		t.text = text;
		return t;
	}

	// A blank placeholder mesh: a unit box.
	public static Mesh Mesh(string name = "Box") {
		var m = new Mesh { name = name };
		m.vertices = new[] {
			new Vector3(-.5f, -.5f, -.5f), new Vector3(.5f, -.5f, -.5f), new Vector3(.5f, .5f, -.5f), new Vector3(-.5f, .5f, -.5f),
			new Vector3(-.5f, -.5f, .5f), new Vector3(.5f, -.5f, .5f), new Vector3(.5f, .5f, .5f), new Vector3(-.5f, .5f, .5f) };
		m.triangles = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 1, 5, 0, 5, 4, 3, 7, 6, 3, 6, 2, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5 };
		m.uv = new Vector2[8];
		m.colors = new Color[8];
		m.RecalculateNormals();
		m.RecalculateBounds();
		return m;
	}

	public static Mesh[] Meshes(int count, string name = "Box") {
		var list = new Mesh[count];
		for (int i = 0; i < count; i++) list[i] = Mesh(name + " " + i);
		return list;
	}

	public static AudioClip Clip(string name = "Sound") => new AudioClip { name = name };
	public static Sprite Sprite(string name = "Sprite") => new Sprite { name = name };
	public static Material Material(string name = "Material") => new Material((Shader)null) { name = name };
	public static Texture2D Texture(int size = 4) => new Texture2D(size, size);

	// A prefab: kept out of the scene until it is instantiated.
	public static GameObject Prefab(GameObject go) {
		EngineHost.MakeAsset(go);
		return go;
	}

	// A level file shipped with the game (src/Levels), as the engine hands it over.
	public static TextAsset Level(string name) =>
		new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Levels", name + ".txt"))) { name = name };
}
