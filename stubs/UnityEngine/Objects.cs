// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed, destroyPending;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b) {
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object other ? this == other : o == null && this == null;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object o) => Destroy(o, 0);
		public static void Destroy(Object o, float t) {
			if (o == null) return;
			if (t > 0) EngineHost.delayedDestroys.Add((o, Time.time + t));
			else o.destroyPending = true;
		}
		public static void DestroyImmediate(Object o) {
			if (o == null) return;
			if (o is GameObject go) go.DestroyNow();
			else if (o is Component c) c.gameObject.RemoveComponent(c);
			else o.destroyed = true;
		}
		public static void DontDestroyOnLoad(Object o) {
			GameObject go = o is Component c ? c.gameObject : o as GameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object => EngineHost.ActiveComponents<T>().FirstOrDefault();

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			T copy = (T)Copy(original);
			Transform t = TransformOf(copy);
			t.position = position;
			t.rotation = rotation;
			return copy;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			T copy = Instantiate(original, position, rotation);
			TransformOf(copy).SetParent(parent, true);
			return copy;
		}
		static Transform TransformOf(Object o) => o is GameObject go ? go.transform : ((Component)o).transform;

		// A deep copy of the object's hierarchy, named "X(Clone)"; references into the hierarchy point into the copy.
		static Object Copy(Object original) {
			if (original is Mesh mesh) return mesh.Copy();
			if (original is Material mat) return new Material(mat);
			GameObject source = original is Component comp ? comp.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			bool was = EngineHost.building;
			EngineHost.building = true;
			GameObject root = CopyObject(source, null, map);
			EngineHost.building = was;
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
			if (!was) EngineHost.Wake(root.Hierarchy());
			return map[original];
		}
		static GameObject CopyObject(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, source.transform is RectTransform);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToArray()) CopyObject(child.gameObject, go.transform, map);
			return go;
		}
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map) {
			for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || !engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}
		/// <summary>
		/// Anything that is not an engine object, an array or a generic list comes back as the same
		/// reference. A clone therefore shares class-typed fields, dictionaries and byte arrays
		/// with its original, unlike Unity, where serializable class fields and arrays are copied
		/// by value and dictionaries are not copied at all.
		/// </summary>
		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
			if (value is Array a && !(value is byte[])) {
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf_ = true, keepOnLoad, isAsset;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; }

		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform))) {
			foreach (Type t in components.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}
		internal GameObject(string name, bool rect) {
			this.name = name;
			transform = rect ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		/// <summary>
		/// Setting this only changes the flag, with no OnEnable or OnDisable calls and no stopped
		/// coroutines, unlike Unity, where activeSelf is read-only and changes only through
		/// SetActive.
		/// </summary>
		public bool activeSelf { get { return activeSelf_; } set { activeSelf_ = value; } }
		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.gameObject.activeSelf_ || t.gameObject.isAsset) return false;
				return !destroyed;
			}
		}

		public void SetActive(bool value) {
			if (activeSelf_ == value) return;
			var all = Hierarchy().ToList();
			var before = all.Select(g => g.activeInHierarchy).ToList();
			activeSelf_ = value;
			if (EngineHost.building) return;
			for (int i = 0; i < all.Count; i++) {
				if (before[i] == all[i].activeInHierarchy) continue;
				if (value) EngineHost.Wake(new[] { all[i] });
				else all[i].Deactivated();
			}
		}
		internal void Deactivated() {
			foreach (Component c in components.ToArray())
				if (c is Behaviour b && b.enabled && b.awoken) EngineHost.Call(b, "OnDisable");
			EngineHost.StopCoroutines(this);
		}

		internal IEnumerable<GameObject> Hierarchy() {
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Hierarchy()) yield return g;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (!EngineHost.building) EngineHost.Wake(new[] { this });
			return c;
		}
		internal void RemoveComponent(Component c) {
			if (c is Behaviour b && b.enabled && b.awoken && activeInHierarchy) EngineHost.Call(b, "OnDisable");
			if (c is MonoBehaviour m && m.awoken) EngineHost.Call(m, "OnDestroy");
			EngineHost.StopCoroutines(c);
			components.Remove(c);
			c.destroyed = true;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) =>
			Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();
		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default;
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null);
		public void SendMessage(string methodName, object value) {
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) EngineHost.Call(c, methodName, value);
		}

		public static GameObject Find(string name) => EngineHost.objects.FirstOrDefault(g => g.name == name && !g.destroyed && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => EngineHost.objects.Where(g => g.tag == tag && !g.destroyed && g.activeInHierarchy).ToArray();

		internal void DestroyNow() {
			if (destroyed) return;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			if (activeInHierarchy) Deactivated();
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour m && m.awoken) EngineHost.Call(m, "OnDestroy");
			EngineHost.StopCoroutines(this);
			foreach (Component c in components) c.destroyed = true;
			transform.SetParent(null, true);
			EngineHost.objects.Remove(this);
			destroyed = true;
		}
	}

	public class Component : Object {
		GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform => owner.transform;
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public bool CompareTag(string t) => owner.tag == t;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		[NonSerialized] internal bool awoken, startDone;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				if (!awoken || !gameObject.activeInHierarchy || EngineHost.building) return;
				EngineHost.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine);
		public Coroutine StartCoroutine(string methodName) =>
			StartCoroutine((IEnumerator)EngineHost.Method(GetType(), methodName, 0).Invoke(this, null));

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, method = methodName, time = Time.time + time, repeat = repeatRate });
		public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking(string methodName) => EngineHost.invokes.Exists(i => i.owner == this && i.method == methodName);
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)] public sealed class ExecuteInEditMode : Attribute { }
	/// <summary>
	/// The types are dropped and nothing reads the attribute, so AddComponent adds no required
	/// components, unlike Unity, which adds them.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type a, Type b, Type c) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogException(Exception e) => Console.Error.WriteLine(e);
		/// <summary>
		/// These draw nothing here; in Unity they draw a line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
	}
}
