/*
 * Shows a downloaded banner ad. At Start a coroutine fetches a config text for gamePackageName,
 * picks an id from it, then fetches that id's link text and PNG, puts the image on uiBannerImg and
 * enables canvasBanner. BtnBanner opens the store page for the fetched link and hides the canvas
 * again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class gBanner : MonoBehaviour {

	public Canvas canvasBanner; 			// холст для показа баннера
	public string gamePackageName;

	public Image uiBannerImg;

	public string bannerServerURL = "http://203.0.113.10/banners/";
	public  string bannerAppURL = "";

	void Start(){
		StartCoroutine("ShowBanner");
	}


	IEnumerator ShowBanner(){
		Debug.LogError ("START BANNER");
		int bannerId = 0;

		WWW wwwBanId = new WWW( bannerServerURL+"config/"+gamePackageName+".txt" );	
		yield return wwwBanId;
		Debug.LogError (wwwBanId.text);

		string bannerIds=wwwBanId.text;
		// A failed download or an empty config gives no banner.
		if (bannerIds.Length == 0) yield break;

		// One character of the config text is picked at random and parsed as the id, so "357" can
		// give 3, 5 or 7; int.Parse ignores the trailing space.
		bannerId = int.Parse( bannerIds[Random.Range(0,bannerIds.Length)]+" ");
		Debug.Log( bannerIds);

		WWW wwwLinkId = new WWW( bannerServerURL+"link/"+bannerId.ToString()+".txt" );	
		yield return wwwLinkId;
		bannerAppURL=wwwLinkId.text;
		Debug.Log(bannerAppURL);

		WWW www = new WWW( bannerServerURL+"img/"+bannerId.ToString()+".png" );
		yield return www;
		Texture2D texture = www.texture;
		uiBannerImg.sprite = Sprite.Create( texture, new Rect(0,0,texture.width,texture.height), new Vector2( 0.5f, 0.5f )  ); 
		canvasBanner.enabled = true;
		Debug.LogError ("END BANNER");
	}


	public void BtnBanner () {
		Debug.Log("OPEN");
		Application.OpenURL("market://details?id="+System.Uri.EscapeDataString((bannerAppURL ?? "").Trim()));
		canvasBanner.enabled = false;
	}

}
