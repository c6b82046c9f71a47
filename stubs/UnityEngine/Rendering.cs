// Stand-in for the engine's rendering and sound: meshes, materials, textures, cameras, lights, particles and audio keep state and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine {
	public class Mesh : Object {
		/// <summary>
		/// These are plain shared arrays: reading vertices or colors gives the mesh's own array, so
		/// writing into it changes the mesh, where Unity hands back a copy on each read.
		/// </summary>
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;
		public Color32[] colors32 {
			get { return colors.Select(c => (Color32)c).ToArray(); }
			set { colors = value.Select(c => (Color)c).ToArray(); }
		}
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors = new Color[0]; }
		public void RecalculateBounds() {
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			var b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() {
			var n = new Vector3[vertices.Length];
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				Vector3 a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
				Vector3 face = Vector3.Cross(b - a, c - a);
				for (int k = 0; k < 3; k++) n[triangles[i + k]] += face;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}
		internal Mesh Copy() => new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(),
			uv = (Vector2[])uv.Clone(), triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone(), bounds = bounds };
	}

	public class MeshFilter : Component {
		Mesh shared, instance;
		public Mesh sharedMesh { get { return shared; } set { shared = value; instance = null; } }
		// The first read gives this filter its own copy of the shared mesh, or a new one.
		public Mesh mesh {
			// The copy keeps the shared mesh's name, where Unity adds " Instance" to it.
			get { if (instance == null) { instance = shared != null ? shared.Copy() : new Mesh(); shared = instance; } return instance; }
			set { shared = value; instance = value; }
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		Material[] instances;
		public Material sharedMaterial {
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { sharedMaterials = new[] { value }; instances = null; }
		}
		// The first read gives this renderer its own copies of its materials.
		public Material[] materials {
			get {
				if (instances == null) sharedMaterials = instances = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray();
				// The same array comes back on every read, so changing one element changes the
				// renderer, where Unity returns a copy of the array.
				return instances;
			}
			set { sharedMaterials = instances = value; }
		}
		public Material material {
			get { return materials.Length > 0 ? materials[0] : null; }
			set { materials = new[] { value }; }
		}
		public Bounds bounds {
			get {
				Mesh m = GetComponent<MeshFilter>()?.sharedMesh;
				var local = m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
				// The size is only scaled, so a rotated object keeps its unrotated box, where
				// Unity gives the world box around the rotated bounds.
				return new Bounds(transform.TransformPoint(local.center), Vector3.Scale(local.size, transform.lossyScale));
			}
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

	public class LineRenderer : Renderer {
		public Color startColor, endColor;
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Shader : Object { }

	public class Material : Object {
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		readonly HashSet<string> keywords = new HashSet<string>();
		public Material(Material source) {
			name = source.name;
			properties = new Dictionary<string, object>(source.properties);
			keywords = new HashSet<string>(source.keywords);
		}
		/// <summary>
		/// The shader is ignored, unlike in Unity, and the material starts with no name, properties
		/// or keywords.
		/// </summary>
		public Material(Shader shader) { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset {
			get { return properties.TryGetValue("_MainTex_ST", out object v) ? (Vector2)v : Vector2.zero; }
			set { properties["_MainTex_ST"] = value; }
		}
		public Vector2 mainTextureScale {
			get { return properties.TryGetValue("_MainTex_Scale", out object v) ? (Vector2)v : new Vector2(1, 1); }
			set { properties["_MainTex_Scale"] = value; }
		}
		public void SetVector(string name, Vector4 value) => properties[name] = value;
		public Vector4 GetVector(string name) => properties.TryGetValue(name, out object v) ? (Vector4)v : new Vector4();
		public void SetColor(string name, Color value) => properties[name] = value;
		public Color GetColor(string name) => properties.TryGetValue(name, out object v) ? (Color)v : Color.white;
		public void SetFloat(string name, float value) => properties[name] = value;
		public float GetFloat(string name) => properties.TryGetValue(name, out object v) ? (float)v : 0;
		public void SetTexture(string name, Texture value) => properties[name] = value;
		public Texture GetTexture(string name) => properties.TryGetValue(name, out object v) ? (Texture)v : null;
		public void EnableKeyword(string k) => keywords.Add(k);
		public void DisableKeyword(string k) => keywords.Remove(k);
		public bool IsKeywordEnabled(string k) => keywords.Contains(k);
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		public Color[] GetPixels(int x, int y, int w, int h) {
			var block = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) block[j * w + i] = GetPixel(x + i, y + j);
			return block;
		}
		/// <summary>
		/// Any length is taken and kept as is, where Unity needs width times height colours.
		/// </summary>
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		// An RGBA PNG of the pixels, bottom row last as PNG lists rows from the top.
		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4);
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Fastest, true)) raw.WriteTo(z);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static byte[] BigEndian(int v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		static void Chunk(Stream s, string type, byte[] data) {
			byte[] head = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(BigEndian(data.Length), 0, 4);
			s.Write(head, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in head.Concat(data)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class Sprite : Object { }

	public class TextAsset : Object {
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor;
		// A ray from the camera through a screen point, with the screen one unit ahead.
		public Ray ScreenPointToRay(Vector3 p) {
			float h = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
			float x = (p.x / Screen.width * 2 - 1) * h * Screen.width / Screen.height, y = (p.y / Screen.height * 2 - 1) * h;
			// The ray starts at the camera's position and spans the whole screen, where Unity
			// starts it on the near clip plane and uses the camera's own viewport.
			return new Ray(transform.position, transform.TransformDirection(new Vector3(x, y, 1)));
		}
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour {
		public float intensity = 1;
		public Color color = Color.white;
		public LightShadows shadows;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public bool enableEmission = true;
		public Color startColor = Color.white;
		// How many particles were emitted, since nothing is drawn.
		public int emitted { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Emit(int count) => emitted += count;
		public void Clear() => emitted = 0;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop, ignoreListenerPause;
		public bool isPlaying { get; private set; }
		public float time;
		// How many times a sound was started, since nothing is heard.
		public int plays { get; private set; }
		/// <summary>
		/// isPlaying stays true once set, as nothing here clears it, where Unity clears it when a
		/// clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = true; plays++; time = 0; }
		public void PlayOneShot(AudioClip c) => plays++;
	}

	public static class AudioListener {
		public static bool pause;
	}
}
