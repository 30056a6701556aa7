/*
 * Plays named UI sound clips through a persistent singleton. The static entry points check
 * Sounds.SoundEnabled and create the instance on demand from the "UISounds" prefab. Init then
 * fills the name-to-clip dictionary. PlaySound uses PlayOneShot, so clips overlap. PlayClick and
 * PlaySoundWithAudioSource replace the source's clip, so each call cuts off the previous one.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISounds : MonoBehaviour {

	private static UISounds Instance;

	public AudioSource audioSource;
	private Dictionary <string, AudioClip> dictionary;	

	private static void LoadInstance () {
		GameObject go = GameObject.Instantiate (Resources.Load <GameObject>("UISounds"));
		// Init must run before any play call, because the clip dictionary is built only there.
		Instance = go.GetComponent <UISounds> ();
		Instance.Init ();
		GameObject.DontDestroyOnLoad (go);
	}

	private void Init () {
		dictionary = new Dictionary<string, AudioClip>();
		dictionary.Add("click", Resources.Load <AudioClip> ("Sounds/click"));
				
		dictionary.Add("attack", Resources.Load <AudioClip> ("Sounds/attack"));
		dictionary.Add("food", Resources.Load <AudioClip> ("Sounds/food"));
				
		dictionary.Add("death", Resources.Load <AudioClip> ("Sounds/death"));
				

				dictionary.Add("bag", Resources.Load <AudioClip> ("Sounds/bag"));
				dictionary.Add("inventory", Resources.Load <AudioClip> ("Sounds/inventory"));
				dictionary.Add("paper", Resources.Load <AudioClip> ("Sounds/paper"));

				dictionary.Add("tree", Resources.Load <AudioClip> ("Sounds/tree"));
				dictionary.Add("mining", Resources.Load <AudioClip> ("Sounds/mining"));

	}

	public void Play (string clipName) {
		// The dictionary indexer throws KeyNotFoundException for a name missing from Init.
		audioSource.PlayOneShot (dictionary[clipName]);
	}
	
	private void PlayWithAudioSource (string clipName) {
		// Replacing the clip and restarting means rapid clicks restart the sound rather than
		// stacking.
		Instance.audioSource.clip = dictionary [clipName];
		audioSource.Play ();
		
	}

	public static void PlayClick () {
		if (Sounds.SoundEnabled) {
			if (Instance == null) {
					LoadInstance ();
			}
			Instance.PlayWithAudioSource ("click");
		}
	}

	public static void PlaySound (string clipName) {
		if (Sounds.SoundEnabled) {
			if (Instance == null) {
				LoadInstance ();
			}
			Instance.Play (clipName);
		}
	}	

	public static void PlaySoundWithAudioSource (string clipName) {
		if (Sounds.SoundEnabled) {
				if (Instance == null) {
						LoadInstance ();
				}
				Instance.PlayWithAudioSource (clipName);
		}
	}

	/// <summary>
	/// Awake also runs during Instantiate in LoadInstance, before Instance is assigned there. Init
	/// is called only from LoadInstance.
	/// </summary>
	private void Awake () {
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
	}

}
