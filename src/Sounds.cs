/*
 * Caches the sound and music flags in a lazily created singleton that is loaded from PlayerPrefs
 * on first use. Setters write the flag back to PlayerPrefs immediately.
 */
using UnityEngine;

public class Sounds {
	
	private static Sounds Instance;
	
	private bool soundEnabled = false;
	private bool musicEnabled = false;
	
	public Sounds () {
		// Missing keys default to 1, so both are on at first launch. Off is stored as -1, which
		// reads back as false because of the > 0 check.
		soundEnabled = PlayerPrefs.GetInt ("SoundEnabled", 1) > 0;
		musicEnabled = PlayerPrefs.GetInt ("MusicEnabled", 1) > 0;
	}
	
	public static bool SoundEnabled {
		get {
			if (Instance == null) {
					Instance = new Sounds ();
			}
			return Instance.soundEnabled;
		}
		set {
			if (Instance == null) {
				Instance = new Sounds ();
			}
			PlayerPrefs.SetInt ("SoundEnabled", value ? 1 : -1);
			Instance.soundEnabled = value;
		}
	}
	
	public static bool MusicEnabled {
		get {
			if (Instance == null) {
					Instance = new Sounds();
			}
			return Instance.musicEnabled;
		}
		set {
			if (Instance == null) {
					Instance = new Sounds();
			}
			PlayerPrefs.SetInt ("MusicEnabled", value ? 1 : -1);
			Instance.musicEnabled = value;
		}
	}
}
