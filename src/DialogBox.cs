/*
 * Hides the panel on either button. OK first runs the stored callback, and both buttons then clear
 * it so it cannot fire a second time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogBox : MonoBehaviour {

	public Text message;
	public UnityAction onOkButton;

	public void OnOkButton(){
		onOkButton ();
		onOkButton = null;
		this.gameObject.SetActive (false);
	}

	public void OnCancelButton(){
		onOkButton = null;
		this.gameObject.SetActive (false);
	}
}
