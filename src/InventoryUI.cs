/*
 * Groups the bag screen's inspector references. Game uses dialogBox and craftingDialogBox to
 * decide what Escape closes while the bag is open.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InventoryUI{

	public enum BagMode{
			Player, Common, Weapon, Buildings, Farming
	}
	
	/// <summary>
	/// Still serialized but hidden in the inspector. It starts at Player.
	/// </summary>
	[HideInInspector]
	public BagMode bagMode = BagMode.Player;

	/// <summary>
	/// Game closes this dialog first on Escape, before craftingDialogBox and before the bag itself.
	/// </summary>
	public DialogBox dialogBox;
	public CraftingDialogBox craftingDialogBox;

	public GameObject commonUI;
	public RectTransform playerField;
	public RectTransform craftFieldCommon;
	public RectTransform craftFieldWeapon;
	public RectTransform craftFieldBuildings;
	public RectTransform craftFieldFarming;

	public GameObject containerUI;
	public RectTransform containerField;
	public Text containerNameLabel;
	
	public GameObject bonfireUI;
	public RectTransform bonfireField;

	public GameObject bagUI;
	public RectTransform invenoryContainer;
	public GameObject invenoryContainerScrollBar;

	public Button playerButton;
	public Button commonButton;
	public Button weaponButton;
	public Button buildingsButton;
	public Button farmingButton;

	public Text hpText;
	public Text satietyText;
	public Text damageText;

	public RectTransform rightHandField;
	public RectTransform leftHandField;
	public RectTransform arrowsField;

	public Button undressRightHandButton;
	public Button undressLeftHandButton;
	public Button undressArrowsButton;

	public Image selectedItemImage;
	public Button dropButton;

	public GameObject foodMenu;
	public Button eatingButton;
	public Text foodHPValue;
	public Text foodSatietyValue;

	public GameObject buildingsMenu;
	public Button buildButton;

	public GameObject weaponsMenu;
	public Button dressButton;

	public GameObject damaguUI;
	public Text damageValue;
	public GameObject defendUI;
	public Text defendValue;

	public Button containerTakeAllButton;

}
