// Stand-in for the Unity engine's assets and their components (UnityEngine): Resources.Load of
// prefab data files, pngs, wavs and animator controllers; meshes that really combine; renderers,
// camera, canvas, sprites, textures and sound sources as data; animators that send state events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];

		public void CombineMeshes(CombineInstance[] combine)
		{
			// Only vertices are merged here, each moved by its instance's matrix, and null meshes
			// are skipped; Unity's CombineMeshes also merges triangles, normals and UVs, which
			// this stub drops.
			vertices = combine.Where(c => c.mesh != null)
				.SelectMany(c => c.mesh.vertices.Select(v => c.transform.MultiplyPoint(v))).ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Material : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		/// <summary>
		/// Returns the shared mesh itself, unlike Unity, where reading mesh gives the renderer its
		/// own copy of the shared mesh.
		/// </summary>
		public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		/// <summary>
		/// material and sharedMaterial are the same object here, unlike Unity, where reading
		/// material makes a per-renderer copy.
		/// </summary>
		public Material sharedMaterial { get => material; set => material = value; }
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class Camera : Behaviour
	{
		/// <summary>
		/// Only the object's tag and active state are checked, unlike Unity, which also requires
		/// the Camera component to be enabled.
		/// </summary>
		public static Camera main => Engine.Objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
			.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class Canvas : Behaviour { }

	public class Texture2D : Object
	{
		public int width, height;

		/// <summary>Size from the png's header; 8 by 8 when the bytes are no png, as Unity's error texture.</summary>
		internal static Texture2D FromPng(byte[] png)
		{
			bool ok = png.Length >= 24 && png[1] == 'P' && png[2] == 'N' && png[3] == 'G';
			return new Texture2D { width = ok ? BigEndian(png, 16) : 8, height = ok ? BigEndian(png, 20) : 8 };
		}

		static int BigEndian(byte[] b, int at) => b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3];
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; }

		/// <summary>
		/// rect and pivot are ignored in this stub; the sprite keeps only the whole texture and a
		/// name built from its size, while Unity cuts the sprite to rect.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, name = "downloaded " + texture.width + "x" + texture.height };
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool mute;
		public bool isPlaying { get; private set; }

		string Said(AudioClip c) => (c == null ? "nothing" : c.name) + (mute ? " (muted)" : "");
		public void Play() { isPlaying = true; Engine.Output("sound: " + Said(clip)); }
		public void PlayOneShot(AudioClip c) { Engine.Output("sound: " + Said(c)); }
		public void Stop() { isPlaying = false; Engine.Output("sound stopped: " + Said(clip)); }
		public void Pause() { isPlaying = false; }
	}

	public class RuntimeAnimatorController : Object
	{
		internal class State
		{
			public float length { get; set; }
			public List<Event> events { get; set; } = new List<Event>();
		}

		internal class Event
		{
			public float time { get; set; }
			public string function { get; set; }
		}

		internal Dictionary<string, State> states = new Dictionary<string, State>();
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		[NonSerialized] Dictionary<int, (string state, float time, int play)> layers = new Dictionary<int, (string, float, int)>();
		[NonSerialized] int plays;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			RuntimeAnimatorController.State s = null;
			runtimeAnimatorController?.states.TryGetValue(stateName, out s);
			layers[layer] = (stateName, normalizedTime * (s?.length ?? 0) - 1e-5f, ++plays);
		}

		/// <summary>
		/// Empty body: a layer's weight has no effect here, whereas Unity blends the layer by it.
		/// </summary>
		public void SetLayerWeight(int layerIndex, float weight) { }

		/// <summary>Moves each layer's state on; an event is sent only while its state still plays.</summary>
		internal void Advance(float dt)
		{
			foreach (int layer in layers.Keys.ToArray())
			{
				var (state, before, play) = layers[layer];
				float after = before + dt;
				layers[layer] = (state, after, play);
				if (runtimeAnimatorController == null || !runtimeAnimatorController.states.TryGetValue(state, out var s)) continue;
				foreach (RuntimeAnimatorController.Event e in s.events)
				{
					if (e.time <= before || e.time > after) continue;
					if (layers[layer].play != play) break;
					foreach (MonoBehaviour mb in gameObject.components.OfType<MonoBehaviour>().ToArray())
						if (Engine.Method(mb.GetType(), e.function) != null) Engine.Send(mb, e.function);
				}
			}
		}
	}

	public static class Resources
	{
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));

		/// <summary>Null where no file of the asked kind is at the path.</summary>
		public static Object Load(string path, Type type)
		{
			string[] kinds = type == typeof(GameObject) ? new[] { ".prefab" } : type == typeof(Sprite) ? new[] { ".png" }
				: type == typeof(AudioClip) ? new[] { ".wav" } : type == typeof(RuntimeAnimatorController) ? new[] { ".controller" }
				: new[] { ".prefab", ".png", ".wav", ".controller" };
			foreach (string kind in kinds)
			{
				string file = Path.Combine(Root, path + kind);
				if (path.Length == 0 || !File.Exists(file)) continue;
				if (cache.TryGetValue(file, out Object cached)) return cached;
				Object asset = kind switch
				{
					".prefab" => Prefab.Read(JsonDocument.Parse(File.ReadAllText(file)).RootElement),
					".png" => new Sprite { name = Path.GetFileName(path), texture = Texture2D.FromPng(File.ReadAllBytes(file)) },
					".wav" => new AudioClip { name = Path.GetFileName(path) },
					_ => new RuntimeAnimatorController
					{
						name = Path.GetFileName(path),
						states = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, RuntimeAnimatorController.State>>>(File.ReadAllText(file))["states"]
					},
				};
				return cache[file] = asset;
			}
			return null;
		}
	}

	/// <summary>Reads a prefab data file into an asset hierarchy (no messages until instantiated).</summary>
	static class Prefab
	{
		internal static GameObject Read(JsonElement root)
		{
			List<(Component, JsonElement)> pending = new List<(Component, JsonElement)>();
			GameObject go = Build(root, null, pending);
			foreach (var (c, data) in pending)
				foreach (JsonProperty p in data.EnumerateObject())
					if (p.Name != "type") Set(c, p.Name, p.Value, go);
			return go;
		}

		static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending)
		{
			GameObject go = new GameObject(e.GetProperty("name").GetString(), true);
			go.transform.SetParent(parent, false);
			if (e.TryGetProperty("layer", out JsonElement v)) go.layer = v.GetInt32();
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("active", out v)) go.SetActiveQuiet(v.GetBoolean());
			if (e.TryGetProperty("position", out v)) go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), go);
			if (e.TryGetProperty("rotation", out v)) go.transform.localRotation = Quaternion.Euler((Vector3)Convert(v, typeof(Vector3), go));
			if (e.TryGetProperty("scale", out v)) go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), go);
			if (e.TryGetProperty("components", out v))
				foreach (JsonElement c in v.EnumerateArray())
					pending.Add((go.AddComponent(FindType(c.GetProperty("type").GetString())), c));
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement c in v.EnumerateArray()) Build(c, go.transform, pending);
			return go;
		}

		static Type FindType(string name)
		{
			foreach (string prefix in new[] { "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems.", "" })
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type t = a.GetType(prefix + name);
					if (t != null) return t;
				}
			throw new ArgumentException("no component type " + name);
		}

		static void Set(object target, string member, JsonElement value, GameObject root)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField(member, all);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType, root)); return; }
				PropertyInfo p = t.GetProperty(member, all);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, root)); return; }
			}
			throw new ArgumentException("no member " + member + " on " + target.GetType().Name);
		}

		static object Convert(JsonElement v, Type type, GameObject root)
		{
			if (type == typeof(string)) return v.GetString();
			if (type == typeof(bool)) return v.GetBoolean();
			if (type == typeof(int)) return v.GetInt32();
			if (type == typeof(float)) return v.GetSingle();
			if (type.IsEnum) return Enum.Parse(type, v.GetString());
			if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color))
			{
				float[] n = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
				if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
				if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
				return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1);
			}
			if (type.IsArray)
			{
				JsonElement[] items = v.EnumerateArray().ToArray();
				Array array = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType(), root), i);
				return array;
			}
			if (v.ValueKind == JsonValueKind.String && typeof(Object).IsAssignableFrom(type))
			{
				string s = v.GetString();
				if (s.StartsWith("res:")) return Resources.Load(s.Substring(4), type);
				GameObject go = root;
				if (s != ".")
					foreach (string part in s.Split('/'))
						go = go.transform.children.Select(c => c.gameObject).First(c => c.name == part);
				return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
			}
			object made = Activator.CreateInstance(type, true);
			foreach (JsonProperty p in v.EnumerateObject()) Set(made, p.Name, p.Value, root);
			return made;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>PlayerController names this namespace but calls nothing in it.</summary>
	public static class SceneManager { }
}
