/*
 * Drives the game scene as a state machine. Start loads save slot saveNum, which is static and set
 * by MainMenu before the scene loads, and fills the slot date labels. Each Update pins
 * Time.timeScale for the current state and routes Escape to that state's close or back action. It
 * then calls ShowGUI, which leaves active only the panel whose state matches. Button handlers just
 * reassign state. Ads are shown from Pause and throttled by a 40-second cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Survival;
using System;

using UnityEngine.Advertisements;

public class Game : MonoBehaviour {

	/// <summary>
	/// Counts seconds while _adSimple is set. Time.deltaTime is scaled, so the count stalls in the
	/// zero-timescale states (Pause, Map, Bag, Saves).
	/// </summary>
	private float _adTime = 0;
	private bool _adRewarded = false;
	private bool _adSimple = false;

	public enum GameState{
		None, Action, Game, Pause, Lose, Map, Bag, Saves
	}

	public static Game Instance;
	public GameState state;

	public GameObject gameGUI;
	public GameObject pauseGUI;
	public GameObject loseGUI;
	public GameObject actionGUI;
	public GameObject mapGUI;
	public GameObject bagGUI;
	public GameObject savesGUI;

	public GameUI gameUI;
	public InventoryUI inventoryUI;

	/// <summary>
	/// Static so the value survives the scene load from the menu. MainMenu sets -1 for a new game
	/// or a slot index to continue.
	/// </summary>
	public static int saveNum = 0;
	public Text[] saveDates;

	/// <summary>
	/// Applied on every frame while in Lose, not just once.
	/// </summary>
	public float winAndLoseTimeScale = 1f;

	void Awake(){
		Instance = this;	
		state = GameState.None;
	}
	
	void Start () {

		MusicPlayer.Instance.MinVolume ();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;


		SavedData.Load (saveNum, LocationController.Instance,
		                PlayerController.Instance, 
		                Level.Instance,
		                Building.Instance);
		gameUI.mapButton.gameObject.SetActive (SavedData.mapUsed);

		for (int i = 0; i < saveDates.Length; i++) {
			// Slots with no stored date show a dash placeholder.
			saveDates [i].text = PlayerPrefs.GetString ("SavingTime" + i, "--------------");
		}
		// Play begins once the slot is loaded; nothing else leaves None.
		state = GameState.Game;
	}

	void Update () {

		// Ad cooldown example: after ShowAd, 40 seconds of unpaused play must pass before
		// _adSimple clears and another ad may show.
		if (_adSimple) {
			if (_adTime < 40) {
				_adTime += Time.deltaTime;
			} 
			else {
				_adTime = 0;
				_adSimple = false;
			}
		}	


		switch (state) {
		case GameState.None: 
			// The near-zero and near-one thresholds avoid rewriting Time.timeScale on every frame
			// once it is already set.
			if (Time.timeScale > 0.000001f){
				 Time.timeScale = 0;
			}
			break;
		case GameState.Action:
			if (Time.timeScale < 0.99999f){
				Time.timeScale = 1;
			}
			break;
		case GameState.Game:
			if (Time.timeScale < 0.99999f){
				Time.timeScale = 1;
			}
			if (Input.GetKeyDown (KeyCode.Escape)){
				Pause ();
			}
			break;
		case GameState.Pause:
			if (Time.timeScale > 0.000001f){
				 Time.timeScale = 0;
			}
			if (Input.GetKeyDown (KeyCode.Escape)){
				Play ();
			}
			
			break;
		case GameState.Lose:
			// Assigned unconditionally, so an inspector change to winAndLoseTimeScale takes effect
			// on the next frame.
			Time.timeScale = winAndLoseTimeScale;
			if (Input.GetKeyDown (KeyCode.Escape)){
				LoadMenu ();
			}

			break;
		case GameState.Map:
			if (Time.timeScale > 0.000001f){
					Time.timeScale = 0;
			}
			if (Input.GetKeyDown (KeyCode.Escape)){
				OnCloseMapButton ();
			}
			break;
		case GameState.Bag:
			if (Time.timeScale > 0.000001f){
					Time.timeScale = 0;
			}
			if (Input.GetKeyDown (KeyCode.Escape)){
					// Escape closes the innermost open layer first: the plain dialog, then the
					// crafting dialog, and only then the bag itself.
					if (inventoryUI.dialogBox.gameObject.activeSelf){
						inventoryUI.dialogBox.OnCancelButton ();
					}
					else if (inventoryUI.craftingDialogBox.gameObject.activeSelf){
						inventoryUI.craftingDialogBox.OnCancelButton ();
					}
					else{
						OnCloseBagButton ();
					}
				}
			break;
		case GameState.Saves:
			if (Time.timeScale > 0.000001f){
				Time.timeScale = 0;
			}
			if (Input.GetKeyDown (KeyCode.Escape)){
				OnCloseSavesButton ();
			}
			break;
		}

		// Runs after the state switch, so a panel change triggered by Escape is visible in the
		// same frame.
		ShowGUI ();
	}

	
	private void FixedUpdate () {
		switch (state) {
		case GameState.Game:
			break;
		}
	}
	
	private void ShowGUI () {
		ShowSomeGUI (GameState.Game, gameGUI);
		ShowSomeGUI (GameState.Pause, pauseGUI);
		ShowSomeGUI (GameState.Lose, loseGUI);
		ShowSomeGUI (GameState.Action, actionGUI);
		ShowSomeGUI (GameState.Map, mapGUI);
		ShowSomeGUI (GameState.Bag, bagGUI);
		ShowSomeGUI (GameState.Saves, savesGUI);
	}
	
	/// <summary>
	/// SetActive is called only on a mismatch, so panels are not re-toggled every frame. In None,
	/// all seven panels end up hidden.
	/// </summary>
	private void ShowSomeGUI (GameState _state, GameObject _gui) {
			if (state == _state && !_gui.activeSelf) {
				_gui.SetActive(true);
			}
			else if (state != _state && _gui.activeSelf) {
				_gui.SetActive(false);
			}

	}

	public void Lose() {
		// The guard makes repeated Lose calls raise the music volume only once.
		if (state != GameState.Lose){
			state = GameState.Lose;
			
			MusicPlayer.Instance.MaxVolume ();
		}
	}

	public void Play() {
		UISounds.PlayClick ();
		state = GameState.Game;
	}

	public void Pause() {
		UISounds.PlayClick ();
		state = GameState.Pause;
		
		// Gives a 50% chance per pause to try an ad. ShowAd still requires the cooldown to be
		// clear and a video to be ready.
		if (UnityEngine.Random.Range (0f, 1f) > 0.5f) {
				ShowAd ();
				}
	}

	public void Restart () {
		UISounds.PlayClick ();
		// Reloads via the Loading scene, which loads Game. saveNum is unchanged, so Start loads
		// the same slot again.
		Application.LoadLevel("Loading");
	}

	
	public void LoadMenu () {
		UISounds.PlayClick ();
		Application.LoadLevel("MainMenu");
	}

	public void OnCancelBuildingButton () {
		if (Building.Instance != null) {
			Building.Instance.Cancel ();
		}
	}

	public void OnOpenSavesButton () {
		state = GameState.Saves;
	}

	public void OnCloseSavesButton () {
		state = GameState.Pause;
	}

	public void OnSaveButton (int sn) {
		// sn must be a valid index into saveDates. The same date string is stored with the save
		// and shown on the slot label.
		string saveDate = DateTime.Now.ToShortDateString () + " - " + DateTime.Now.ToShortTimeString ();
		SavedData.Save (sn, saveDate,
		                LocationController.Instance,
		                PlayerController.Instance,
		                Level.Instance,
		                Building.Instance);
		saveDates [sn].text = saveDate;
		// Closing the save panel always returns to Pause.
		OnCloseSavesButton ();
	}

	public void OnCloseBagButton () {
		state = GameState.Game;
		UISounds.PlaySound ("inventory");
	}

	public void OnShowMapButton () {
		// The map opens only from normal play, not from pause or other panels.
		if (state == GameState.Game) {
				state = GameState.Map;
				UISounds.PlaySound ("paper");
			}
	}
	public void OnCloseMapButton () {
		state = GameState.Game;
		// Stops the map button's tween, which restores its full alpha or original size. The button
		// must carry a UITween component.
		gameUI.mapButton.gameObject.GetComponent<UITween> ().Enabled = false;
		UISounds.PlaySound ("paper");
	}
	
	public void OnStopBuildingButton () {
		state = GameState.Game;
		UISounds.PlayClick ();
	}
	
	public void ShowAd () {
		// Setting _adSimple starts the cooldown counted in Update. If no video is ready, nothing
		// changes and a later pause may try again.
		if (!_adSimple) {
				
				if (Advertisement.IsReady ("video")) {
						Advertisement.Show ("video");
						_adSimple = true;
				}				
		}
	}
}
