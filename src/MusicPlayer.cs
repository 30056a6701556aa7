/*
 * Provides a music player created on first access from a Resources prefab and kept across scene
 * loads. MaxVolume and MinVolume start a fade that Update carries out at 0.5 volume per scaled
 * second, stopping at maxVolume or minVolume. Enabled mutes and stops the audio, or unmutes and
 * plays it.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

	private static MusicPlayer instance;
	public static MusicPlayer Instance {
		get {
			if (instance == null){
				GameObject go = (GameObject)Instantiate (Resources.Load ("MusicPlayer"));
				instance = go.GetComponent<MusicPlayer> ();
			}
			return instance;
		}
	}

	void Avake () {
		if (instance == null) instance = this;
	}

	public AudioSource audioSource;

	private bool volumeChanging = false;

	private bool isOn;
	/// <summary>
	/// Tracked separately from audioSource.volume, which is only written while a fade runs.
	/// </summary>
	private float volume = 1;
	[Range (0, 1)]
	public float maxVolume = 1;
	[Range (0, 1)]
	public float minVolume = 0.2f;

	void Start () {
		DontDestroyOnLoad (this);
	}

	void Update () {

		// Example: from 1 with minVolume 0.2, a fade down takes 1.6 seconds. Because deltaTime is
		// scaled, a fade stalls while Time.timeScale is 0.
		if (volumeChanging) {
			if (isOn){
					volume += Time.deltaTime * 0.5f;
					if (volume > maxVolume) {
							volume = maxVolume;
							volumeChanging = false;
					}	
					audioSource.volume = volume;
			}
			else {
					volume -= Time.deltaTime * 0.5f;
					if (volume < minVolume) {
							volume = minVolume;
							volumeChanging = false;
					}
					audioSource.volume = volume;
			}
		}
	}
	
	public void MaxVolume () {
		isOn = true;
		volumeChanging = true;
	}
	
	public void MinVolume () {
		isOn = false;
		volumeChanging = true;
	}

	public void Enabled (bool value) {
		audioSource.mute = !value;
		
		if (value) {
			audioSource.Play();
		} else {
			audioSource.Stop();
		}
	}

	public void Pause () {
		audioSource.Pause ();
	}
	
	public void Play () {
		// Resumes playback only if the music setting is enabled.
		if (Sounds.MusicEnabled) {
			audioSource.Play ();
		}
	}
}
