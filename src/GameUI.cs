/*
 * Holds inspector-assigned references to the in-game HUD controls. ObjectsLabel drives a single
 * label for whatever object the player targets, showing a fill bar and a name. It swaps sprites
 * and toggles visibility only when the kind of target changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Survival;

using UnityEngine.Advertisements;

[System.Serializable]
public class GameUI{

	public EasyJoystick joystick;
	public EventTrigger attackButton;
	public Button actionButton;
	public Button buildButton;
	public Button сancelButton;
	public Button destroingButton;
	public Button jumpButton;
	
	public Button healthButton;
	public Button satietyButton;
	public Button mapButton;
	public Button bagButton;
	public Button weaponButton;
	
	public Image attackButtonSprite;
	public Image actionButtonSprite;
	public Image buildButtonSprite;
	public Image weaponButtonSprite;
	public Text attackButtonCountText;
	
	public Image torchButtonFilling;
	public Image redRect;
	
	public Image healthBar;
	public Image satietyBar;
	public UITween healthBarTweener;
	public GameObject healthBarHighlight;
	public UITween satietyBarTweener;
	public GameObject satietyBarHighlight;
	public Image oxygenBar;
	public GameObject oxygenBarGO;
	
	public GameObject aim;
	
	public GameObject processUI;
	public Image processProgressBar;
	public Image processImage;
	public Text processText;


	public ObjectsLabel objectLabel;
}

[System.Serializable]
public class ObjectsLabel{

	public enum LabelState{
		None, Enemy, Tree, Stone, Container, Building
	}
	
	/// <summary>
	/// Tracks which kind is currently shown. It starts as None, so an initial SetNone call does
	/// nothing.
	/// </summary>
	private LabelState state = LabelState.None;
	
	public GameObject parentGO;
	public Image backGround;
	public Image foreGround;
	public Text text;
	
	public Sprite enemyBGSprite;
	public Sprite enemyFGSprite;
	
	public Sprite treeBGSprite;
	public Sprite treeFGSprite;

	public Sprite stoneBGSprite;
	public Sprite stoneFGSprite;

	public Sprite containerBGSprite;
	public Sprite containerFGSprite;

	public Sprite buildingBGSprite;
	public Sprite buildingFGSprite;
	
	/// <summary>
	/// Hides the label only when it was showing some kind.
	/// </summary>
	public void SetNone (){
		if (state != LabelState.None) {
				state = LabelState.None;
				parentGO.SetActive (false);
		}
	}

	public void SetEnemy (float health, string name) {
		Reset (LabelState.Enemy, enemyBGSprite, enemyFGSprite);
		// Image.fillAmount is clamped to 0..1, so health is read as a fraction; for example, 0.25
		// fills a quarter of the bar.
		foreGround.fillAmount = health;
		text.text = name;
	}
	
	public void SetTree (float progress, string name) {
		Reset (LabelState.Tree, treeBGSprite, treeFGSprite);
		foreGround.fillAmount = progress;
		text.text = name;
	}
	
	public void SetStone (float progress, string name) {
		Reset (LabelState.Stone, stoneBGSprite, stoneFGSprite);
		foreGround.fillAmount = progress;
		text.text = name;
	}
	
	public void SetContainer (string name) {
		Reset (LabelState.Container, containerBGSprite, containerFGSprite);
		// Containers have no progress, so their bar is always empty.
		foreGround.fillAmount = 0;
		text.text = name;
	}
	
	public void SetBuilding (float progress, string name) {
		Reset (LabelState.Building, buildingBGSprite, buildingFGSprite);
		foreGround.fillAmount = progress;
		text.text = name;
	}
	
	/// <summary>
	/// Sprite swapping and activation happen only on a kind change. SetTree called on each frame
	/// updates just the fill and text, and a following SetStone swaps the sprites once.
	/// </summary>
	private void Reset (LabelState newState, Sprite bg, Sprite fg) {  
		if (state != newState) {
			state = newState;
			parentGO.SetActive (true);
			backGround.sprite = bg;
			foreGround.sprite = fg;
		}
	}
}
