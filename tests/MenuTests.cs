/*
 * Checks the main menu: stored settings and saves, a new game or a saved slot reached through the
 * Loading scene, the sound and music switches, Escape handling, the store links, the menu ad and
 * the loading bar. Tests that need a second launch call Restart and then Start, which clear the
 * game's statics and objects but keep the prefs file, so PlayerPrefs written beforehand act as
 * data stored by an earlier run.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;

public class MenuTests : Fresh
{
	static MainMenu Menu => One<MainMenu>();
	static AudioSource Music => MusicPlayer.Instance.audioSource;

	[Fact]
	public void MenuOpensWithTheStoredSettings()
	{
		// Before the first start, with no ISLAND_2.1.2 key, a Save0 and a SoundEnabled of -1 are
		// planted; after the start Save0 is gone, the key exists, Continue is hidden and both
		// switches show on, so that stored data is not kept.
		PlayerPrefs.SetString("Save0", "{}");
		PlayerPrefs.SetInt("SoundEnabled", -1);
		Start();
		Run("wait 1");
		Assert.False(PlayerPrefs.HasKey("Save0"));
		Assert.True(PlayerPrefs.HasKey("ISLAND_2.1.2"));
		Assert.False(Menu.continueButton.activeSelf);
		Assert.True(Menu.soundButtonOn.activeSelf && !Menu.soundButtonOff.activeSelf);
		Assert.True(Menu.musicButtonOn.activeSelf && !Menu.musicButtonOff.activeSelf);
		Assert.Contains("sound: music", lines);
		Assert.True(Music.isPlaying && !Music.mute);
		Assert.Equal(1f, Music.volume);

		// On the second launch the key exists, so -1 for both switches is read as off, and Save2
		// turns on Continue with its stored time text.
		PlayerPrefs.SetInt("SoundEnabled", -1);
		PlayerPrefs.SetInt("MusicEnabled", -1);
		PlayerPrefs.SetString("Save2", "{}");
		PlayerPrefs.SetString("SavingTime2", "1/2/2025 - 10:00");
		Restart();
		Start();
		Assert.True(Menu.continueButton.activeSelf);
		Assert.Equal("1/2/2025 - 10:00", Menu.saveDates[2].text);
		Assert.True(Menu.soundButtonOff.activeSelf && !Menu.soundButtonOn.activeSelf);
		Assert.True(Menu.musicButtonOff.activeSelf && !Menu.musicButtonOn.activeSelf);
		Assert.True(Music.mute && !Music.isPlaying);
	}

	[Fact]
	public void NewGameOpensAFreshPlayerThroughLoading()
	{
		NewGame();
		Give(Items.ItemKey.Wood, 7);
		SaveIn(0);
		Run("click Menu", "click NewGame");
		// Clicking NewGame on the menu sets saveNum to -1 at once, before the loading wait.
		Assert.Equal(-1, Game.saveNum);
		Run("wait 0.2");
		// The first three scene lines come from the earlier start and new game, so skipping them
		// leaves the menu, loading and game scenes of this second new game.
		Assert.Equal(new[] { "scene: MainMenu", "scene: Loading", "scene: Game" }, lines.Where(l => l.StartsWith("scene: ")).Skip(3));
		Assert.Equal(Game.GameState.Game, Game.Instance.state);
		// The new player has an empty bag, health, satiety and oxygen of 100, 100 and 20, and the
		// start position, despite the saved slot holding 7 wood.
		Assert.Empty(Bag.items);
		Assert.Equal((100f, 100f, 20f), (Player.Health, Player.Satiety, Player.Oxygen));
		Assert.Equal(new Vector3(30, 37, 30), Player.transform.position);
	}

	[Fact]
	public void ContinueLoadsASavedSlotAndIgnoresAnEmptyOne()
	{
		NewGame();
		Run("look 90 0", "move 0 1", "wait 0.5", "move 0 0");
		Give(Items.ItemKey.Wood, 7);
		// A hit of 30 from full health leaves 70, the value checked after loading.
		Player.GetHit(30);
		Vector3 at = Player.transform.position;
		SaveIn(1);
		Run("click Menu", "wait 0.1", "click Continue");
		Assert.True(Menu.savesLayer.activeSelf);
		Assert.Equal(PlayerPrefs.GetString("SavingTime1"), Menu.saveDates[1].text);
		Assert.Equal("--------------", Menu.saveDates[0].text);
		int loads = Count("scene: Loading");
		// Clicking the empty slot 0 starts no Loading scene and leaves the slot list open.
		Run("click Slot0", "wait 0.2");
		Assert.Equal(loads, Count("scene: Loading"));
		Assert.True(Menu.savesLayer.activeSelf);
		Run("click Slot1", "wait 0.2");
		// Loading slot 1 restores saveNum, the 7 wood, health 70, the position and the 90-degree
		// yaw.
		Assert.Equal(1, Game.saveNum);
		Assert.Equal(Game.GameState.Game, Game.Instance.state);
		Assert.Equal(7, Has(Items.ItemKey.Wood));
		Assert.Equal(70f, Player.Health, 0);
		Assert.Equal(at, Player.transform.position);
		Assert.Equal(90f, Player.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void SoundAndMusicSwitchesAreKeptAfterARestart()
	{
		Start();
		// The On buttons show while a switch is on, so clicking them turns sound and music off;
		// the click makes no click sound and the music stops as muted.
		Run("click SoundOn", "click MusicOn");
		Assert.DoesNotContain("sound: click", lines);
		Assert.Contains("sound stopped: music (muted)", lines);
		Restart();
		Start();
		Assert.True(Menu.soundButtonOff.activeSelf && Menu.musicButtonOff.activeSelf);
		Assert.True(Music.mute && !Music.isPlaying);
		// Turning sound back on makes the click audible and music plays again.
		Run("click SoundOff", "click MusicOff");
		Assert.Contains("sound: click", lines);
		Assert.True(Music.isPlaying && !Music.mute);
		Restart();
		Start();
		Assert.True(Menu.soundButtonOn.activeSelf && Menu.musicButtonOn.activeSelf);
		Assert.True(Sounds.SoundEnabled && Sounds.MusicEnabled);
	}

	[Fact]
	public void EscapeLeavesTheSlotsThenQuits()
	{
		NewGame();
		SaveIn(0);
		Run("click Menu", "click Continue");
		Assert.True(Menu.savesLayer.activeSelf, "the slots list shows");
		// The first Escape only leaves the slot list for the main layer; the second quits and sets
		// QuitRequested.
		Run("key Escape");
		Assert.True(Menu.mainLayer.activeSelf && !Menu.savesLayer.activeSelf);
		Assert.DoesNotContain("quit", lines);
		Run("key Escape");
		Assert.Contains("quit", lines);
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void MoreAppsAndReviewOpenTheStore()
	{
		Start();
		Run("click MoreApps", "click Review");
		// MoreApps and Review each open one store link, in that order.
		Assert.Equal(new[] { "open url: market://search?q=pub:ExamplePublisher", "open url: market://details?id=com.example.survivalgame" },
			lines.Where(l => l.StartsWith("open url: ")));
	}

	[Fact]
	public void OneMenuAdAVisit()
	{
		Start();
		// Two seconds on the menu after start give one video ad, and coming back to the menu from
		// a game gives one more.
		Run("wait 2");
		Assert.Equal(1, Count("ad: video"));
		Run("click NewGame", "wait 0.2", "click Pause");
		int ads = Count("ad: video");
		Run("click Menu", "wait 2");
		Assert.Equal(ads + 1, Count("ad: video"));
	}

	[Fact]
	public void LoadingBarFillsAndGameOpens()
	{
		Start();
		Run("click NewGame");
		Loading loading = One<Loading>();
		// The bar starts at 0; within 20 steps of 0.02 s the scene becomes Game with the bar at
		// 0.9 or more, and the state turns to Game one step later.
		Assert.Equal(0f, loading.loadingBar.fillAmount);
		for (int i = 0; i < 20 && Engine.SceneName == "Loading"; i++) Run("wait 0.02");
		Assert.Equal("Game", Engine.SceneName);
		Assert.True(loading.loadingBar.fillAmount >= 0.9f);
		Assert.Equal("Loading...", loading.loadingLabel.text);
		Run("wait 0.02");
		Assert.Equal(Game.GameState.Game, Game.Instance.state);
	}
}
