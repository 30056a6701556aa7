/*
 * Runs the main menu. Start wipes PlayerPrefs once if a marker key is missing, syncs the sound and
 * music toggles, and checks which save slots exist to decide whether Continue is shown. New Game
 * sets Game.saveNum to -1, and choosing an existing slot sets it to that slot's index, before
 * loading the Loading scene. One ad is shown per menu instance as soon as one is ready.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival;

using UnityEngine.Advertisements;

public class MainMenu : MonoBehaviour {

	private bool _adSimple = false;

	public GameObject newGameButton;
	public GameObject continueButton;
	public GameObject soundButtonOn;
	public GameObject soundButtonOff;
	public GameObject musicButtonOn;
	public GameObject musicButtonOff;

	public GameObject mainLayer;
	public GameObject savesLayer;

	public Text[] saveDates;
	/// <summary>
	/// saveExist[i] is true when PlayerPrefs has key "Save"+i. It is filled in Start and checked by
	/// OnLoadGame.
	/// </summary>
	private bool[] saveExist;
	
	void Awake () {

	}

	private void Start () {
		Craft.Instance = null;

		// Deletes every preference, including sound settings and saves, then writes the marker so
		// the wipe happens only once.
		if (!PlayerPrefs.HasKey ("ISLAND_2.1.2")) {
			PlayerPrefs.DeleteAll (); 
			PlayerPrefs.SetInt ("ISLAND_2.1.2", 0);
		}

		ShowMain ();

		soundButtonOn.SetActive (Sounds.SoundEnabled);
		soundButtonOff.SetActive (!Sounds.SoundEnabled);
		
		musicButtonOn.SetActive (Sounds.MusicEnabled);
		musicButtonOff.SetActive (!Sounds.MusicEnabled);

		Time.timeScale = 1;

		MusicPlayer.Instance.Enabled (Sounds.MusicEnabled);
		MusicPlayer.Instance.MaxVolume ();

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		saveExist = new bool[saveDates.Length];
		bool somethingSave = false;
		for (int i = 0; i < saveDates.Length; i++) {
				saveExist[i] = PlayerPrefs.HasKey ("Save" + i);
				// A stored date is shown only for slots that exist; other slots show dashes.
				saveDates [i].text = saveExist [i] ? PlayerPrefs.GetString ("SavingTime" + i, "--------------") : "--------------";
				if (saveExist [i]) somethingSave = true;
		}
		
		if (somethingSave) {
			continueButton.SetActive (true);
		} 
		else {
			continueButton.SetActive (false);
		}
	}

	private void Update () {

		// _adSimple is never cleared here, so at most one ad is shown per menu instance.
		if (!_adSimple) {
						if (Advertisement.IsReady ("video")) {
								Advertisement.Show ("video");
								_adSimple = true;
						}
		}

		// Escape backs out of the slot list, and otherwise quits the application.
		if (Input.GetKeyUp (KeyCode.Escape)) {
				OnEscapeButton ();
		}
	}

	private void ShowMain () {
		mainLayer.SetActive (true);
		savesLayer.SetActive (false);
	}
	
	private void ShowSaves () {
		mainLayer.SetActive (false);
		savesLayer.SetActive (true);
	}
	
	public void OnEscapeButton () {
		if (savesLayer.activeSelf) {
			ShowMain ();
		}
		else {
			Application.Quit ();
		}
	}

	public void OnNewGameButton () {
		UISounds.PlayClick ();
		Game.saveNum = -1;
		Application.LoadLevel ("Loading");
	}

	public void OnContinueButton () {
		UISounds.PlayClick ();
		ShowSaves ();
	}

	public void OnLoadGame (int saveNum) {
		// Taps on empty slots are ignored. saveNum must be a valid index into saveExist.
		if (saveExist [saveNum]) {
				UISounds.PlayClick ();
				Game.saveNum = saveNum;
				Application.LoadLevel ("Loading");
		}
	}


	/// <summary>
	/// The "on" button turns sound off. Sound is disabled before PlayClick, so this click stays
	/// silent, while the off button enables sound first so its click is heard.
	/// </summary>
	public void OnSoundOnButton () {
		Sounds.SoundEnabled = false;

		UISounds.PlayClick ();
		soundButtonOn.SetActive (false);
		soundButtonOff.SetActive (true);
	}
	
	public void OnSoundOffButton () {
		Sounds.SoundEnabled = true;
		
		UISounds.PlayClick ();
		soundButtonOn.SetActive (true);
		soundButtonOff.SetActive (false);
	}

	/// <summary>
	/// The click plays before music is muted, so turning music off still clicks if sound is on.
	/// </summary>
	public void OnMusicOnButton () {
		UISounds.PlayClick ();
		musicButtonOn.SetActive (false);
		musicButtonOff.SetActive (true);
		
		Sounds.MusicEnabled = false;
		MusicPlayer.Instance.Enabled (false);
	}
	
	public void OnMusicOffButton () {
		UISounds.PlayClick ();
		musicButtonOn.SetActive (true);
		musicButtonOff.SetActive (false);
		
		Sounds.MusicEnabled = true;
		MusicPlayer.Instance.Enabled (true);
	}

	public void OnMoreAppsButton () {
		Application.OpenURL ("market://search?q=pub:ExamplePublisher");
	}

	public void OnReviewAppButton () {
		Application.OpenURL ("market://details?id=com.example.survivalgame");
	}
}
