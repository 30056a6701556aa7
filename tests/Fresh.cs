using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Survival;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh run of the program: new prefs file, no objects, a fixed seed.</summary>
public abstract class Fresh : IDisposable
{
	protected readonly List<string> lines = new List<string>();
	readonly string prefs = Path.Combine(Path.GetTempPath(), "survival-test-" + Guid.NewGuid() + ".json");

	protected Fresh()
	{
		PlayerPrefs.FilePath = prefs;
		Scenes.BannerServerUrl = "http://127.0.0.1:" + FreePort() + "/";
		Restart();
	}

	/// <summary>What a new process would start with, keeping the prefs file: no objects, and the game's
	/// statics (Sounds.Instance, Game.saveNum, the cached MusicPlayer and UISounds) cleared.</summary>
	protected void Restart()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		Engine.Output = lines.Add;
		foreach (FieldInfo f in typeof(Game).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral && !f.Name.StartsWith("<")))
			f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefs);
	}

	protected static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Types the commands; a command the host cannot run or an exception in the game fails the test.</summary>
	protected void Run(params string[] commands)
	{
		foreach (string c in commands)
		{
			int from = lines.Count;
			Program.Run(c);
			string bad = lines.Skip(from).FirstOrDefault(l => l.StartsWith("cannot ") || l.StartsWith("exception in ") && !l.StartsWith("exception in gBanner"));
			Assert.True(bad == null, c + ": " + bad);
		}
	}

	protected void Hold(string seconds) => Run("down attackButton", "wait " + seconds, "up attackButton");

	protected void SaveIn(int slot) => Run("click Pause", "click Save", "click Slot" + slot);

	protected void LoadFrom(int slot) => Run("click Menu", "wait 0.1", "click Continue", "click Slot" + slot, "wait 0.2");

	/// <summary>Walks 10 m back to open land, still facing the same way.</summary>
	protected void GoToClearing() => Run("move 0 -1", "wait 2.5", "move 0 0");

	protected void Approach() => Run("move 0 1", "wait 0.25", "move 0 0");

	protected void Dress(InventoryItem item)
	{
		Run("click bagButton");
		Click(item.ui.gameObject);
		Run("click dressButton", "click CloseBag");
	}

	/// <summary>Takes one building from the bag and places it 3 m ahead.</summary>
	protected void Build(Items.ItemKey key)
	{
		Give(key, 1);
		Run("click bagButton");
		Click(Item(key).ui.gameObject);
		Run("click buildButton", "wait 0.1", "click buildButton");
	}

	protected void Start()
	{
		Program.Start();
		Run("wait 0.02");
	}

	protected void NewGame()
	{
		Start();
		Run("click NewGame", "wait 0.2");
	}

	protected int Count(string line) => lines.Count(l => l == line);

	protected static PlayerController Player => PlayerController.Instance;
	protected static Inventory Bag => PlayerController.Instance.inventory;
	protected static GameUI UI => Game.Instance.gameUI;
	protected static InventoryUI BagUI => Game.Instance.inventoryUI;
	protected static int Has(Items.ItemKey key) => Bag.GetPluralItemCount(key);
	protected static void Give(Items.ItemKey key, int count) => Bag.SetPluralItemCount(key, count);
	protected static InventoryItem Item(Items.ItemKey key) => Bag.items.First(i => i.key == key);
	protected static T One<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	protected static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);
	protected static bool Shown(Component c) => c.gameObject.activeInHierarchy;
	protected static bool Shown(GameObject go) => go.activeInHierarchy;

	/// <summary>Clicks an object of the interface by the name the host gives it (NAME#k).</summary>
	protected void Click(GameObject go)
	{
		GameObject[] same = Screen().Where(o => o.name == go.name && o.GetComponent<UnityEngine.UI.Button>() != null).ToArray();
		Run("click " + go.name + "#" + (Array.IndexOf(same, go) + 1));
	}

	static IEnumerable<GameObject> Screen() => Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf && o.GetComponent<Canvas>() is Canvas c && c.enabled)
		.SelectMany(Tree).Where(o => o.activeInHierarchy);

	static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));
}
