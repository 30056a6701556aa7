/*
 * Starts an async load of the Game scene and mirrors its progress, clamped to 0..1, onto the
 * loading bar every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Loading : MonoBehaviour {

	private AsyncOperation asyncOp;

	public Image loadingBar;
	public Text loadingLabel;

	void Start () {
		// Game leaves the timescale at 0 in its paused states, so it is reset here before loading.
		Time.timeScale = 1;
		StartCoroutine (LoadGame ());
	}

	private void Update () {
		if (asyncOp != null) {
			loadingBar.fillAmount = Mathf.Clamp01 (asyncOp.progress);
		}
	}

	private IEnumerator LoadGame(){
		loadingLabel.text = "Loading...";

		asyncOp = Application.LoadLevelAsync ("Game");
		asyncOp.allowSceneActivation = true;

				yield return asyncOp;
	}
}
