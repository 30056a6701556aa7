/*
 * Drives the game through the host's typed commands and checks the game state, the time scale and
 * which panels show while pausing, saving, restarting, opening the map and dying. Each test begins
 * with NewGame, so it starts from a fresh prefs file, no objects and a fixed seed. Most checks
 * pair Game.Instance.state with Time.timeScale: the Pause, Bag, Saves and Map states are expected
 * to freeze time at 0, and going back to play restores 1.
 */
using Survival;
using UnityEngine;
using Xunit;

public class GameTests : Fresh
{
	static Game G => Game.Instance;

	[Fact]
	public void PauseStopsTimeAndShowsAnAdAtAboutHalfThePauses()
	{
		NewGame();
		int ads = Count("ad: video");
		Run("click Pause");
		Assert.Equal((Game.GameState.Pause, 0f), (G.state, Time.timeScale));
		Assert.True(Shown(G.pauseGUI) && !Shown(G.gameGUI));
		Run("click Resume");
		Assert.Equal((Game.GameState.Game, 1f), (G.state, Time.timeScale));
		Run("key Escape");
		Assert.Equal((Game.GameState.Pause, 0f), (G.state, Time.timeScale));
		Run("key Escape");
		Assert.Equal((Game.GameState.Game, 1f), (G.state, Time.timeScale));
		Run("click bagButton");
		Assert.Equal((Game.GameState.Bag, 0f), (G.state, Time.timeScale));
		// Escape closes the bag first, so Pause and Save then open the slot list; Back from there
		// returns to Pause, not to play.
		Run("key Escape", "click Pause", "click Save");
		Assert.Equal((Game.GameState.Saves, 0f), (G.state, Time.timeScale));
		Run("click Back");
		Assert.Equal(Game.GameState.Pause, G.state);

		// Forty quick pause cycles around one 60-second wait must add exactly one video ad, so a
		// run of rapid pauses does not show an ad on each pause.
		for (int i = 0; i < 20; i++) Run("click Resume", "click Pause");
		Run("wait 60");
		for (int i = 0; i < 20; i++) Run("click Resume", "click Pause");
		Assert.Equal(ads + 1, Count("ad: video"));
		ads = Count("ad: video");
		// With 41 seconds of play before each of the twelve pauses, the new ads must number 3 to
		// 9, a band around half of twelve.
		for (int i = 0; i < 12; i++) Run("click Resume", "click satietyButton", "wait 41", "click Pause");
		Assert.InRange(Count("ad: video") - ads, 3, 9);
	}

	[Fact]
	public void SaveWritesTheSlotAndShowsItsDate()
	{
		NewGame();
		Run("click Pause", "click Save");
		Assert.Equal((Game.GameState.Saves, 0f), (G.state, Time.timeScale));
		Assert.True(Shown(G.savesGUI));
		// A slot that was never saved shows the dashed placeholder instead of a date.
		Assert.Equal("--------------", G.saveDates[2].text);
		Run("click Slot2");
		// Saving to slot 2 writes two prefs keys, Save2 and SavingTime2, and the slot label shows
		// the stored string unchanged.
		string date = PlayerPrefs.GetString("SavingTime2");
		Assert.True(PlayerPrefs.HasKey("Save2"));
		Assert.NotEqual("", date);
		Assert.Equal(date, G.saveDates[2].text);
		Assert.Equal(Game.GameState.Pause, G.state);
		Run("click Menu", "wait 0.1");
		Assert.Equal(date, One<MainMenu>().saveDates[2].text);
		Assert.True(One<MainMenu>().continueButton.activeSelf);
	}

	[Fact]
	public void RestartGoesThroughLoadingAndMenuToTheMenu()
	{
		NewGame();
		// Walking forward first makes the position check meaningful: after Restart the player must
		// be back at the start position, and the log must end with the Loading and Game scenes.
		Run("move 0 1", "wait 0.5", "move 0 0", "click Pause", "click Restart", "wait 0.2");
		Assert.Equal(new[] { "scene: Loading", "scene: Game" }, lines.GetRange(lines.Count - 2, 2));
		Assert.Equal((Game.GameState.Game, 1f), (G.state, Time.timeScale));
		Assert.Equal(new Vector3(30, 37, 30), Player.transform.position);
		// Leaving for the menu from the pause screen must put the time scale back to 1.
		Run("click Pause", "click Menu", "wait 0.1");
		Assert.Equal("MainMenu", Engine.SceneName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void MapOpensFromPlayAndClosingStopsThePulse()
	{
		NewGame();
		Assert.False(Shown(UI.mapButton));
		// Turning 180 degrees faces the chest; taking all from it gives the map, which reveals the
		// map button.
		Run("look 180 0", "wait 0.1", "click actionButton", "click containerTakeAllButton");
		Assert.True(Has(Items.ItemKey.Map) == 1 && Shown(UI.mapButton));
		// After a save and load round trip the map button must still show and its UITween pulse
		// must be running again.
		SaveIn(0);
		LoadFrom(0);
		UITween pulse = UI.mapButton.GetComponent<UITween>();
		Assert.True(Shown(UI.mapButton) && pulse.Enabled);
		Run("click mapButton");
		Assert.Equal((Game.GameState.Map, 0f), (G.state, Time.timeScale));
		Assert.True(Shown(G.mapGUI));
		Assert.Contains("sound: paper", lines);
		// Closing the map stops the pulse and leaves the button image fully opaque, alpha 1.
		Run("key Escape", "wait 1");
		Assert.Equal(Game.GameState.Game, G.state);
		Assert.False(pulse.Enabled);
		Assert.Equal(1f, UI.mapButton.GetComponent<UnityEngine.UI.Image>().color.a);
		Run("click Pause");
		// Invoking the button's listener directly while paused must leave the state at Pause.
		UI.mapButton.onClick.Invoke();
		Assert.Equal(Game.GameState.Pause, G.state);
	}

	[Fact]
	public void DeathShowsTheLosePanelAfterThreeSeconds()
	{
		NewGame();
		// After walking sideways, the loop waits in 0.1 s steps, at most 30 s, until health
		// reaches zero.
		Run("move 1 0", "wait 3.7", "move 0 0");
		for (int i = 0; i < 300 && Player.Health > 0; i++) Run("wait 0.1");
		Assert.Equal(0f, Player.Health);
		// Right after death the state is Action and the music is lowered to 0.2.
		Assert.Equal(Game.GameState.Action, G.state);
		Assert.Equal(0.2f, MusicPlayer.Instance.audioSource.volume, 3);
		// The lose panel is still hidden at 2.8 s and shown by 3.2 s, which brackets the
		// three-second delay.
		Run("wait 2.8");
		Assert.False(Shown(G.loseGUI));
		Run("wait 0.4");
		Assert.Equal(Game.GameState.Lose, G.state);
		Assert.True(Shown(G.loseGUI) && !Shown(G.gameGUI));
		Run("wait 2");
		// Two seconds after the panel appears the music is back at full volume.
		Assert.Equal(1f, MusicPlayer.Instance.audioSource.volume);
		Run("key Escape", "wait 0.1");
		Assert.Equal("MainMenu", Engine.SceneName);
	}
}
