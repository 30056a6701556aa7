/*
 * These xUnit tests each start a fresh game, drive it with text commands such as click, wait, move
 * and look, and then check the scene's live objects, UI visibility and inventory counts. The
 * scenarios cover building, a garden, a door, chunk loading around the player, combat with
 * animals, and a banner fetched from a local HTTP server. The last test launches its own python3
 * server process, waits for the port to answer, and kills the server before it makes any
 * assertion.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Survival;
using UnityEngine;
using Xunit;

public class WorldTests : Fresh
{
	/// <summary>
	/// Matches the exact name, so a placement preview named "Wall(Clone)" is counted apart from a
	/// placed "Wall".
	/// </summary>
	static int Live(string name) => Engine.Objects.Count(o => o.name == name);
	/// <summary>
	/// Adds up vertex counts of merged "FarTrees" meshes under the given root group. Objects
	/// without a MeshFilter add zero, so a group with no merged trees gives 0.
	/// </summary>
	static int FarVertices(string group) => Engine.Objects.Where(o => o.name == "FarTrees" && o.transform.root.name == group)
		.Sum(o => o.GetComponent<MeshFilter>()?.sharedMesh.vertices.Length ?? 0);

	[Fact]
	public void BuildPreviewsPlacesCancelsAndDestroys()
	{
		NewGame();
		GoToClearing();
		Give(Items.ItemKey.Wall, 2);
		Run("click bagButton");
		Click(Item(Items.ItemKey.Wall).ui.gameObject);
		Run("click buildButton", "wait 0.1");
		GameObject preview = Find("Wall(Clone)");
		Assert.True(Vector3.Distance(new Vector3(30, 36, 22.92f), preview.transform.position) < 0.01f);
		Assert.True(Shown(UI.buildButton) && Shown(UI.сancelButton));
		Run("click buildButton");
		// Placing consumes one of the two walls given, so one remains, and the preview stays up
		// for another placement.
		GameObject wall = Assert.Single(Building.Instance.buildings);
		Assert.Equal(("Wall", 14, 1), (wall.name, wall.layer, Has(Items.ItemKey.Wall)));
		Assert.True(Shown(UI.buildButton));
		Click(UI.сancelButton.gameObject);
		// Cancel removes the preview but does not refund, so the count stays at 1.
		Assert.Equal(0, Live("Wall(Clone)"));
		Assert.False(Shown(UI.buildButton) || Shown(UI.сancelButton));
		Assert.Equal(1, Has(Items.ItemKey.Wall));
		Approach();
		Run("click destroingButton", "wait 0.1");
		Assert.Empty(Building.Instance.buildings);
		Assert.Equal(0, Live("Wall"));
	}

	[Fact]
	public void TheGardenGrowsAndHarvestReplants()
	{
		NewGame();
		GoToClearing();
		Build(Items.ItemKey.PumpkinGarden);
		Assert.False(Shown(UI.buildButton));
		Garden garden = Find("Pumpkin").GetComponent<Garden>();
		Approach();
		Run("look 0 -30", "wait 0.1");
		Assert.Equal("GARDEN", UI.objectLabel.text.text);
		Assert.False(Shown(UI.actionButton));
		// Sixty seconds of game time is enough for the garden to finish growing, which brings up
		// the action button with a full label bar.
		Run("wait 60");
		Assert.True(garden.IsEnd && Shown(UI.actionButton));
		Assert.Equal(("Pumpkin", 1f), (UI.actionButtonSprite.sprite.name, UI.objectLabel.foreGround.fillAmount));
		Run("click actionButton", "wait 0.1");
		Assert.Equal(1, Has(Items.ItemKey.Pumpkin));
		// Harvesting restarts growth, so the timer is back near zero.
		Assert.InRange(garden.timer, 0f, 0.2f);
		Assert.False(Shown(UI.actionButton));
	}

	[Fact]
	public void TheActionButtonOpensAndClosesADoor()
	{
		NewGame();
		GoToClearing();
		Build(Items.ItemKey.Door);
		Approach();
		Door door = Find("Door").GetComponent<Door>();
		Assert.Equal(("DOOR", "Door"), (UI.objectLabel.text.text, UI.actionButtonSprite.sprite.name));
		Run("click actionButton");
		Assert.True(door.open);
		// The open leaf sits at a yaw of 270 degrees, compared to one decimal place.
		Assert.Equal(270f, door.leaf.localRotation.eulerAngles.y, 1);
		Run("look -15 0", "wait 0.1", "click actionButton");
		Assert.False(door.open);
		Assert.Equal(Quaternion.identity, door.leaf.localRotation);
	}

	[Fact]
	public void ThePlayersGroupAndNearChunksAreFullTheRestMerged()
	{
		NewGame();
		// At start the player's group and nearby chunks hold full objects, while group 01_01 is
		// present only as merged far-tree meshes.
		foreach (string near in new[] { "Tree_0", "Tree_1", "Tree_2", "Stone_0", "Bush_0", "Bush_1", "Crocodile" }) Assert.Equal(1, Live(near));
		Assert.Equal(2, Live("Kangaroo"));
		Assert.Equal((0, 0), (Live("Tree_3"), Live("Aborigine")));
		Assert.Equal(0, FarVertices("__Location_00_00"));
		Assert.True(FarVertices("__Location_01_01") > 0);
		// The merged meshes are captured before moving so the test can later check that they were
		// destroyed.
		Mesh[] merged = Engine.Objects.Select(o => o.GetComponent<MeshFilter>()).Where(f => f != null && f.name == "FarTrees").Select(f => f.sharedMesh).ToArray();
		Run("move 0 1", "wait 6.2", "move 0 0", "wait 0.1");
		// Unity's overloaded == reports destroyed meshes as null.
		Assert.All(merged, m => Assert.True(m == null));
		Assert.InRange(Player.transform.position.z, 54f, 56f);
		Assert.Equal((1, 1, 1), (Live("Tree_3"), Live("Aborigine"), Live("Kangaroo")));
		Assert.Equal((0, 1), (Live("Tree_1"), Live("Tree_0")));
		Assert.True(FarVertices("__Location_00_00") > 0);
		Assert.Equal(0, FarVertices("__Location_01_01"));
	}

	[Fact]
	public void AnimalsDieIntoMeatAndHostileOnesBite()
	{
		NewGame();
		GameObject roo = Engine.Objects.Where(o => o.name == "Kangaroo").OrderBy(o => Vector3.Distance(o.transform.position, Player.transform.position)).First();
		Run("look -90 0", "click weaponButton", "wait 0.6", "down attackButton");
		// Holds attack for at most 40 half-second waits (20 s), stopping once the Animal component
		// is removed on death.
		for (int i = 0; i < 40 && roo.GetComponent<Animal>() != null; i++) Run("wait 0.5");
		Run("up attackButton", "wait 0.1");
		Assert.Null(roo.GetComponent<Animal>());
		Assert.Contains("sound: death", lines);
		// The carcass keeps its label and moves to layer 13.
		Assert.Equal(("Kangaroo", 13), (UI.objectLabel.text.text, roo.layer));
		Run("click actionButton", "click containerTakeAllButton");
		Assert.Equal(3, Has(Items.ItemKey.Meat));

		// Walking the other way leads into a hostile animal's reach, so health drops below 100.
		Run("look 180 0", "move 0 1", "wait 3.2", "move 0 0", "wait 2");
		Assert.True(Player.Health < 100);
		Run("move 0 -1", "wait 1", "move 0 0");
		float health = Player.Health;
		// After backing off, health stops falling.
		Run("wait 3");
		Assert.True(Player.Health >= health);
	}

	[Fact]
	public void TheBannerComesFromItsServerAndOpensTheStore()
	{
		string root = System.AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(root, "Survival.sln"))) root = Path.GetDirectoryName(root);
		string banner = Path.Combine(root, "stubs", "banner");
		int port = FreePort();
		// Set before Start so the banner is requested from the local server.
		Scenes.BannerServerUrl = "http://127.0.0.1:" + port + "/";
		using (Process server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + banner) { RedirectStandardError = true, RedirectStandardOutput = true }))
		{
			try
			{
				// Polls up to 100 times at 50 ms, about 5 s, and proceeds even if the port never
				// answers.
				for (int i = 0; i < 100 && !Answers(port); i++) System.Threading.Thread.Sleep(50);
				Start();
				Run("wait 0.1");
			}
			finally
			{
				// Runs even if Start throws, so the server process never outlives the test.
				server.Kill();
				server.WaitForExit();
			}
		}
		gBanner b = One<gBanner>();
		Assert.True(b.canvasBanner.enabled && Shown(b.uiBannerImg) && b.uiBannerImg.sprite != null);
		string link = b.bannerAppURL.Trim();
		// The shown link must match the trimmed text of one of the files in the stub's link
		// folder.
		Assert.Contains(link, Directory.GetFiles(Path.Combine(banner, "link")).Select(f => File.ReadAllText(f).Trim()));
		Run("click Banner");
		Assert.Contains("open url: market://details?id=" + link, lines);
		Assert.False(b.canvasBanner.enabled);
	}

	/// <summary>
	/// Returns true once a TCP connection succeeds, and false when the connection is refused; the
	/// connection is closed right away.
	/// </summary>
	static bool Answers(int port)
	{
		try
		{
			using TcpClient c = new TcpClient("127.0.0.1", port);
			return true;
		}
		catch (SocketException)
		{
			return false;
		}
	}
}
