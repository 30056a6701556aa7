// The start: registers the scenes, opens the main menu and runs the frames as typed commands ask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Runs Start once, then passes each line of standard input to Run until input ends or a
	/// command sets Engine.QuitRequested; the quit check comes first, so no further line is read
	/// after "quit".
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>
	/// Scenes are registered before LoadScene names one of them, and one Engine.Step runs before
	/// any command is read.
	/// </summary>
	public static void Start()
	{
		Scenes.Register();
		Engine.LoadScene("MainMenu");
		Engine.Step();
	}

	/// <summary>
	/// Parses with the invariant culture, so "0.5" reads the same under any locale; bad text throws
	/// a FormatException, which Run's catch reports.
	/// </summary>
	static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>Runs one typed command.</summary>
	public static void Run(string line)
	{
		// RemoveEmptyEntries collapses runs of spaces, so "click   Back" still gives two words; a
		// blank line gives none and returns at once.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		// Any failure in a command is caught and printed as "cannot <line>: <message>" instead of
		// ending the input loop, such as a missing argument (words[1] out of range), an unknown
		// name or a bad number; OutOfMemoryException is let through.
		try
		{
			switch (words[0])
			{
				// Each UI action is followed by a Step, so its effects run for a frame before the
				// next command is read.
				case "click": Find<Button>(words[1]).onClick.Invoke(); Engine.Step(); break;
				case "down": Find<EventTrigger>(words[1]).Fire(EventTriggerType.PointerDown); Engine.Step(); break;
				case "up": Find<EventTrigger>(words[1]).Fire(EventTriggerType.PointerUp); Engine.Step(); break;
				// Parsing ignores case, so "key space" matches KeyCode.Space; the tap is followed
				// by two Steps, not one.
				case "key": Input.Tap(Enum.Parse<KeyCode>(words[1], true)); Engine.Step(); Engine.Step(); break;
				case "move":
					// The same axis is set on every EasyJoystick among Engine.Objects; with none,
					// nothing moves but a frame still runs.
					foreach (EasyJoystick joystick in Engine.Objects.Select(o => o.GetComponent<EasyJoystick>()).Where(j => j != null))
						joystick.JoystickAxis = new Vector2(Number(words[1]), Number(words[2]));
					Engine.Step();
					break;
				case "look": Input.Move("Mouse X", Number(words[1])); Input.Move("Mouse Y", Number(words[2])); Engine.Step(); break;
				case "wait":
					// Seconds are turned into frames by dividing by Engine.FrameTime and rounding:
					// with a FrameTime of 0.02, "wait 1" runs 50 Steps. Zero or a negative time
					// runs none, and the loop stops early once quit is requested.
					for (int i = (int)Math.Round(Number(words[1]) / Engine.FrameTime); i > 0 && !Engine.QuitRequested; i--) Engine.Step();
					break;
				case "show": Show(); break;
				case "world": World(); break;
				case "quit": Engine.QuitRequested = true; break;
				default: Engine.Output("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (!(e is OutOfMemoryException))
		{
			// For a TargetInvocationException the inner exception's message is printed, not the
			// wrapper's.
			Engine.Output("cannot " + line.Trim() + ": " + (e is System.Reflection.TargetInvocationException ? e.InnerException : e).Message);
		}
	}

	/// <summary>
	/// Depth-first, parent before children and children in transform order; inactive objects are
	/// included and filtered by the caller.
	/// </summary>
	static IEnumerable<GameObject> Tree(GameObject go) => new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Tree(t.gameObject)));

	/// <summary>
	/// Only active root objects with an enabled Canvas count, and their trees keep only objects
	/// active in the hierarchy, so an active child of a hidden panel is left out. The order,
	/// Engine.Objects then tree order, is what the #k numbering in Handle and Find depends on.
	/// </summary>
	static IEnumerable<GameObject> Screen() => Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf && o.GetComponent<Canvas>() is Canvas c && c.enabled)
		.SelectMany(Tree).Where(o => o.activeInHierarchy);

	/// <summary>The name a command takes for an object: NAME, or NAME#k where several active ones share it.</summary>
	static string Handle<T>(GameObject go) where T : Component
	{
		// Counts only on-screen objects with the same name that carry a T, in Screen order, and
		// numbers them from 1: two active buttons both called Back are printed as Back#1 and
		// Back#2.
		GameObject[] same = Screen().Where(o => o.name == go.name && o.GetComponent<T>() != null).ToArray();
		return same.Length > 1 ? go.name + "#" + (Array.IndexOf(same, go) + 1) : go.name;
	}

	static T Find<T>(string handle) where T : Component
	{
		string[] parts = handle.Split('#');
		// The part before '#' is the name, and a missing suffix takes the first match. A suffix of
		// 0 or beyond the count throws IndexOutOfRangeException, and a non-number throws
		// FormatException; Run reports both.
		T[] found = Screen().Where(o => o.name == parts[0]).Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();
		if (found.Length == 0) throw new ArgumentException("nothing active is called " + parts[0]);
		return found[parts.Length > 1 ? int.Parse(parts[1]) - 1 : 0];
	}

	/// <summary>
	/// Red only when green and blue are zero and red is positive, green only when red and blue are
	/// zero: (1,0,0) gives " red", while white or a mixed colour gives "".
	/// </summary>
	static string Tint(Color c) => c.g == 0 && c.b == 0 && c.r > 0 ? " red" : c.r == 0 && c.b == 0 && c.g > 0 ? " green" : "";

	static string Describe(GameObject go)
	{
		List<string> said = new List<string>();
		// Buttons and holds are printed by handle, so the printed word can be typed back into
		// click, down or up.
		if (go.GetComponent<Button>() != null) said.Add("button " + Handle<Button>(go));
		if (go.GetComponent<EventTrigger>() != null) said.Add("hold " + Handle<EventTrigger>(go));
		if (go.GetComponent<Text>() is Text text && text.text.Length > 0) said.Add("\"" + text.text + "\"" + Tint(text.color));
		if (go.GetComponent<Image>() is Image image)
		{
			// An image with no sprite but a pure red or green colour prints "[]" followed by the
			// tint.
			if (image.sprite != null || Tint(image.color).Length > 0) said.Add("[" + image.sprite?.name + "]" + Tint(image.color));
			// A bar is shown even when full, so a health bar prints "fill 1.00"; any other image
			// prints its fill only when it is below 1.
			if (image.fillAmount < 1 || go.name.EndsWith("Bar")) said.Add("fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
			// Button images are left out; a transparent overlay such as redRect prints "alpha
			// 0.00".
			if (image.color.a < 1 && go.GetComponent<Button>() == null) said.Add("alpha " + image.color.a.ToString("0.00", CultureInfo.InvariantCulture));
		}
		return string.Join(" ", said);
	}

	/// <summary>What the screen shows: each active panel with the buttons, texts and bars in it.</summary>
	static void Show()
	{
		foreach (GameObject go in Screen())
		{
			string said = Describe(go);
			// Counts every ancestor, so a canvas root has depth 0 and each level indents two more
			// spaces.
			int depth = 0;
			for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
			// An object with nothing to say but with children prints its bare name as a heading,
			// and one with neither is skipped. Text and image lines are prefixed with the object's
			// name, while button and hold lines already begin with the handle.
			if (said.Length > 0 || go.transform.childCount > 0)
				Engine.Output(new string(' ', 2 * depth) + (said.Length > 0 && !said.StartsWith("button") && !said.StartsWith("hold") ? go.name + " " + said : said.Length > 0 ? said : go.name));
		}
	}

	/// <summary>The live objects of the scene outside the interface, with their positions.</summary>
	static void World()
	{
		// Roots that are active, have no Canvas and are not on layer 5 are expanded with Tree;
		// ToArray takes the whole list before any line is printed.
		foreach (GameObject go in Engine.Objects.Where(o => o.transform.parent == null && o.GetComponent<Canvas>() == null && o.activeSelf && o.layer != 5).SelectMany(Tree).ToArray())
		{
			// Inactive descendants of an active root are skipped.
			if (!go.activeInHierarchy) continue;
			// Listed only if the object has a Collider, a MeshFilter or a MonoBehaviour of its own
			// from an assembly other than Engine's, so bare marker objects such as Stone_0 under
			// Points do not appear.
			bool shown = go.GetComponent<Collider>() != null || go.GetComponent<MeshFilter>() != null
				|| go.GetComponentsInChildren<MonoBehaviour>().Any(b => b.gameObject == go && b.GetType().Assembly != typeof(Engine).Assembly);
			if (!shown) continue;
			string path = go.name;
			// Builds the path from the root down, e.g. "Player/Camera/Hands".
			for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
			string extra = go.GetComponent<MeshFilter>()?.sharedMesh is Mesh mesh ? " mesh " + mesh.vertices.Length + " vertices" : "";
			// The yaw is rounded before the modulo, so 359.6 rounds to 360 and prints as 0.
			Engine.Output(path + " at " + go.transform.position + " facing " + Mathf.RoundToInt(go.transform.eulerAngles.y) % 360 + (go.tag != "Untagged" ? " tag " + go.tag : "") + " layer " + go.layer + extra);
		}
	}
}
