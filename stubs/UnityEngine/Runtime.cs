// Stand-in for the Unity engine's services (UnityEngine): time, input, logging, the application,
// the screen, PlayerPrefs kept in a file, random numbers and the WWW download.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		static HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Dictionary<string, float> queuedAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();

		/// <summary>Host: presses a key for the next frame; it is released the frame after.</summary>
		public static void Tap(KeyCode key) { queued.Add(key); }
		/// <summary>Host: moves an axis ("Mouse X", "Mouse Y") for the next frame.</summary>
		public static void Move(string axis, float value) { queuedAxes[axis] = value; }

		internal static void BeginFrame()
		{
			up = down;
			down = queued;
			queued = new HashSet<KeyCode>();
			axes = queuedAxes;
			queuedAxes = new Dictionary<string, float>();
		}

		/// <summary>A key pressed in one scene is not released into the next.</summary>
		internal static void EndScene() { down = new HashSet<KeyCode>(); }

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Output("log: " + message); }
		public static void LogError(object message) { Engine.Output("log error: " + message); }
	}

	public static class Application
	{
		public static void LoadLevel(string name) { Engine.RequestScene(name); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pendingAsync = new AsyncOperation { scene = name };
			return Engine.pendingAsync;
		}
		public static void OpenURL(string url) { Engine.Output("open url: " + url); }
		public static void Quit() { Engine.Output("quit"); Engine.QuitRequested = true; }
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		/// <summary>Seeds the generator, so a run can be repeated.</summary>
		public static void InitState(int seed) { random = new System.Random(seed); }
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
	}

	/// <summary>Kept in a JSON file (its path from PLAYERPREFS_FILE), written at each change.</summary>
	public static class PlayerPrefs
	{
		public static string FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteAll()
		{
			Values.Clear();
			File.WriteAllText(FilePath, "{}");
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
	}

	/// <summary>A real HTTP GET, done in the background; a coroutine waits on it.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task<byte[]> task;

		public WWW(string url)
		{
			task = client.GetByteArrayAsync(url);
		}

		public bool isDone => task.IsCompleted;
		internal void Wait() { ((System.IAsyncResult)task).AsyncWaitHandle.WaitOne(); }
		byte[] bytes => task.IsCompletedSuccessfully ? task.Result : Array.Empty<byte>();
		public string text => System.Text.Encoding.UTF8.GetString(bytes);
		public Texture2D texture => Texture2D.FromPng(bytes);
	}
}
