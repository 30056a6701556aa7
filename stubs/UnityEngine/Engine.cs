// Stand-in for the Unity engine's player loop (UnityEngine): the live objects, the scenes that the
// start registers by name, and the frame: Start, FixedUpdate with rigidbody motion, Update,
// coroutines, animators, deferred Destroy and scene loads. Not a Unity API: the host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pendingScene;
		internal static AsyncOperation pendingAsync;
		static float fixedTime;

		/// <summary>Seconds of game time one frame takes at time scale 1.</summary>
		public static float FrameTime = 0.02f;
		/// <summary>Where the engine prints what the game logs, opens, shows and plays.</summary>
		public static Action<string> Output = Console.WriteLine;
		public static bool QuitRequested;
		public static string SceneName { get; private set; }
		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Forgets every object, as a fresh start of the program does.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects) Kill(go);
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear();
			pendingScene = null; pendingAsync = null; QuitRequested = false; fixedTime = 0;
			Time.timeScale = 1;
		}

		public static void LoadScene(string name)
		{
			Output("scene: " + name);
			foreach (GameObject go in objects.ToArray())
				if (!go.transform.root.gameObject.keep) Kill(go);
			objects.RemoveAll(o => o.destroyed);
			coroutines.RemoveAll(c => c.owner.destroyed || c.owner.gameObject.destroyed);
			destroyQueue.Clear();
			pendingAsync = null;
			Input.EndScene();
			SceneName = name;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy) AwakeObject(go);
		}

		internal static void RequestScene(string name) { pendingScene = name; }

		static void Kill(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}

		internal static void AwakeTree(GameObject root)
		{
			foreach (GameObject go in root.transform.Subtree().ToArray())
				if (go.activeInHierarchy) AwakeObject(go);
		}

		static void AwakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) Awake(c);
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message by name, as Unity does; an exception is logged and the frame goes on.</summary>
		internal static void Send(Component c, string message)
		{
			MethodInfo m = Method(c.GetType(), message);
			if (m == null) return;
			// Only the exception's type name and message are printed, without the stack trace that
			// Unity's console shows.
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { LogException(e.InnerException, c.GetType().Name + "." + message); }
		}

		internal static void LogException(Exception e, string where)
		{
			Output("exception in " + where + ": " + e.GetType().Name + ": " + e.Message);
		}

		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && !mb.destroyed) yield return mb;
			}
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.awoken) Awake(mb);
				if (!mb.started) { mb.started = true; Send(mb, "Start"); }
				Send(mb, message);
			}
		}

		static void StartAll()
		{
			foreach (MonoBehaviour mb in LiveBehaviours())
				if (!mb.started) { mb.started = true; Send(mb, "Start"); }
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Step()
		{
			Input.BeginFrame();
			// Each frame lasts exactly FrameTime times timeScale, 0.02 seconds by default, unlike
			// Unity, where deltaTime follows the measured time of the frame.
			float dt = FrameTime * Time.timeScale;
			StartAll();

			fixedTime += dt;
			while (fixedTime >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedTime -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Run("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}

			Time.deltaTime = dt;
			Run("Update");

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner.destroyed || c.owner.gameObject.destroyed) { coroutines.Remove(c); continue; }
				if (c.owner.gameObject.activeInHierarchy && !c.Step()) coroutines.Remove(c);
			}

			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Animator a in go.components.OfType<Animator>().ToArray())
						if (a.enabled && !a.destroyed) a.Advance(dt);

			if (pendingAsync != null)
			{
				AsyncOperation op = pendingAsync;
				// Progress here climbs by 0.3 per frame up to 0.9, so a load that starts at 0 with
				// activation allowed finishes on the fourth frame (0.3, 0.6, 0.9, then done); in
				// Unity progress follows the real loading.
				if (op.progress >= 0.9f && op.allowSceneActivation)
				{
					op.progress = 1;
					op.isDone = true;
					pendingScene = op.scene;
					pendingAsync = null;
				}
				else op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
			}

			foreach (Object o in destroyQueue.ToArray())
			{
				if (o is GameObject go)
				{
					go.transform.parent = null;
					foreach (GameObject g in go.transform.Subtree().ToArray()) Kill(g);
				}
				else if (o is Component c)
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				else o.destroyed = true;
			}
			destroyQueue.Clear();
			objects.RemoveAll(o => o.destroyed);

			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
				// The new scene starts before anything can be done in it.
				StartAll();
			}
		}

		internal static GameObject Clone(GameObject original) => Clone(original, original.transform.position, original.transform.rotation);

		/// <summary>Deep copy of a hierarchy; references inside it point at the copy.</summary>
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(original, null, map);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
			if (!building && copy.activeInHierarchy) AwakeTree(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name, false) { layer = original.layer, tag = original.tag };
			copy.SetActiveQuiet(original.activeSelf);
			map[original] = copy;
			map[original.transform] = copy.transform;
			RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
			to.SetParent(parent, false);
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			to.anchoredPosition = from.anchoredPosition;
			to.sizeDelta = from.sizeDelta;
			foreach (Component c in original.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in original.transform.children)
				CloneTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, Remap(f.GetValue(from), map));
		}

		/// <summary>As Unity serializes a copy: objects of the hierarchy point into the copy, arrays,
		/// lists and the game's own classes (such as a button's click event) are copied.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value == null || value is string || value is Delegate || value.GetType().IsValueType || value.GetType().Namespace?.StartsWith("System") == true) return value;
			object made = Activator.CreateInstance(value.GetType(), true);
			CopyFields(value, made, map);
			return made;
		}
	}

	public sealed class AsyncOperation
	{
		internal string scene;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}
}
