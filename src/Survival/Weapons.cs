/*
 * Manages what the player holds: a right-hand weapon, a left-hand torch and an ammunition stack,
 * with cooldown-gated attacks and the launch of arrows, crossbow bolts and boomerangs. DressItem
 * sends an inventory item to a per-type Dress method, which loads a model from Resources, copies
 * stats from InventoryItemWeapon and records the item; the Used property then shows or hides the
 * models, plays the take-out animation and sets up the attack button and aim. For ranged weapons a
 * projectile model is first placed in the hand (by Attack for the bow, by Reload for crossbow and
 * boomerang), ReadyToShot arms crossbow and boomerang, and Shot launches the model and spends one
 * unit of the stack. The hand kinds, the held items, the loaded models and readyToShot are state
 * that all these methods share.
 */
using UnityEngine;

using UnityEngine.UI;
using Survival;

namespace Survival
{
		/// <summary>
		/// Needs animator and the hand anchor transforms assigned; apart from Awake, most methods
		/// also expect Game.Instance and PlayerController.Instance to exist.
		/// </summary>
		public class Weapons : MonoBehaviour
		{
				/// <summary>
				/// Hands stands for an empty hand in every slot. Bow through Boomerang are held in
				/// rightHand, BowArrow and CrossbowBolt are ammunition kinds kept in arrows, and
				/// Torch is only set on leftHand.
				/// </summary>
				public enum WeaponType
				{
						Hands,
						Dagger,
						OneHand,
						Spear,
						Hammer,
						Bow,
						Crossbow,
						Boomerang,
						BowArrow,
						CrossbowBolt,
						Torch
				}

				public WeaponType type;
				public WeaponType rightHand;
				public WeaponType leftHand;
				/// <summary>
				/// Holds BowArrow or CrossbowBolt while ammunition is equipped; when a stack runs
				/// out, Shot sets it to the weapon kind, so the BowArrow and CrossbowBolt checks
				/// fail and the slot reads as empty.
				/// </summary>
				public WeaponType arrows;
				public Animator animator;
				public InventoryItem leftItem;
				public InventoryItem rightItem;
				public InventoryItem arrowsItem;
				public GameObject rightModel;
				public GameObject leftModel;
				public Transform daggerPos;
				public Transform oneHandPos;
				public Transform spearPos;
				public Transform hammerPos;
				public Transform bowPos;
				public Transform bowArrowPos;
				public Transform crossbowPos;
				public Transform crossbowBoltModelPos;
				public Transform crossbowBoltShotPos;
				public Transform boomerangPos;
				/// <summary>
				/// The projectile currently sitting in the hand; Shot sets each of these fields to
				/// null once the object is launched, so DeleteArrows never removes a projectile in
				/// flight.
				/// </summary>
				private GameObject bowArrowModel;
				private GameObject crossbowBoltModel;
				private GameObject boomerangModel;
				/// <summary>
				/// Set by ReadyToShot, and cleared when the weapon is taken out and on every
				/// crossbow or boomerang throw.
				/// </summary>
				private bool readyToShot;
				private bool used;
				/// <summary>
				/// Counts down to zero in Update; Attack acts only at zero and then resets it to
				/// delayTime, the current weapon's cooldown.
				/// </summary>
				private float delayTimer;
				private float delayTime;
				/// <summary>
				/// Bare-handed values are 5 damage, 5 tree damage, 5 stone damage and 1.2 distance,
				/// set by RemoveRightWeapon.
				/// </summary>
				public int damage;
				public int treeDamage;
				public int stoneDamage;
				public float distance;

				/// <summary>
				/// The setter redoes all the visual and UI setup even when the value does not
				/// change, so the code writes Used = used after changing a hand or the ammunition
				/// to refresh the screen.
				/// </summary>
				public bool Used {
						get { return used; }
						set {
								used = value;
								if (rightModel != null)
										rightModel.SetActive (used);
								if (leftModel != null)
										leftModel.SetActive (used);
								if (used) {
										// Taking a weapon out disarms it; a crossbow or boomerang
										// has to be armed again through ReadyToShot before it can
										// fire.
										readyToShot = false;
										// Ammunition and Torch kinds have no case because
										// rightHand never holds them.
										switch (rightHand) {
										case WeaponType.Hands:
												animator.Play ("TakeOut_Hands", 0, 0);
												break;
										case WeaponType.Dagger:
												animator.Play ("TakeOut_Dagger", 0, 0);
												break;
										case WeaponType.OneHand:
												animator.Play ("TakeOut_OneHand", 0, 0);
												break;
										case WeaponType.Spear:
												animator.Play ("TakeOut_Spear", 0, 0);
												break;
										case WeaponType.Hammer:
												animator.Play ("TakeOut_Hammer", 0, 0);
												break;
										case WeaponType.Bow:
												animator.Play ("TakeOut_Bow", 0, 0);
												break;
										case WeaponType.Crossbow:
												animator.Play ("TakeOut_Crossbow", 0, 0);
												break;
										case WeaponType.Boomerang:
												animator.Play ("TakeOut_Boomerang", 0, 0);
												break;
										}
										Game.Instance.gameUI.attackButtonSprite.gameObject.SetActive (true);
										// Only bow, crossbow and boomerang show the aim and the
										// ammunition count on the attack button.
										bool isRanged = (rightHand == WeaponType.Boomerang || rightHand == WeaponType.Bow || rightHand == WeaponType.Crossbow);
										Game.Instance.gameUI.aim.SetActive (isRanged);
										Game.Instance.gameUI.attackButtonCountText.gameObject.SetActive (isRanged);
										if (isRanged) {
												switch (rightHand) {
												case WeaponType.Bow:
														// The ammunition has to match the weapon: with bolts
														// equipped and a bow in hand, the bow shows the
														// empty-arrow icon and a count of 0.
														if (arrows == WeaponType.BowArrow && arrowsItem != null) {
																Game.Instance.gameUI.attackButtonCountText.text = arrowsItem.Count.ToString ();
																Game.Instance.gameUI.attackButtonSprite.sprite = arrowsItem.ui.sprite.sprite;
														} else {
																Game.Instance.gameUI.attackButtonCountText.text = "0";
																Game.Instance.gameUI.attackButtonSprite.sprite = Resources.Load<Sprite> ("Pics/ArrowEmpty");
														}
														break;
												case WeaponType.Crossbow:
														if (arrows == WeaponType.CrossbowBolt && arrowsItem != null) {
																Game.Instance.gameUI.attackButtonCountText.text = arrowsItem.Count.ToString ();
																Game.Instance.gameUI.attackButtonSprite.sprite = arrowsItem.ui.sprite.sprite;
														} else {
																Game.Instance.gameUI.attackButtonCountText.text = "0";
																Game.Instance.gameUI.attackButtonSprite.sprite = Resources.Load<Sprite> ("Pics/BoltEmpty");
														}
														break;
												case WeaponType.Boomerang:
														// A boomerang is its own ammunition, so the count
														// shown is the size of the held boomerang stack.
														if (rightItem != null) {
																Game.Instance.gameUI.attackButtonCountText.text = rightItem.Count.ToString ();
																Game.Instance.gameUI.attackButtonSprite.sprite = rightItem.ui.sprite.sprite;
														} else {
																Game.Instance.gameUI.attackButtonCountText.text = string.Empty;
														}
														break;
												}
										} else {
												// For melee weapons other than bare hands, rightItem
												// has to be set; every Dress method that changes
												// rightHand sets it.
												Game.Instance.gameUI.attackButtonSprite.sprite = (rightHand == WeaponType.Hands) ? Resources.Load<Sprite> ("Pics/Fist") : rightItem.ui.sprite.sprite;
										}
								} else {
										animator.Play ("None", 0, 0);
										Game.Instance.gameUI.attackButtonSprite.gameObject.SetActive (false);
										Game.Instance.gameUI.aim.SetActive (false);
								}
						}
				}

				/// <summary>
				/// Starts bare-handed: used is false here, so RemoveRightWeapon skips the Used
				/// setter, and its Game.Instance checks let it run before the game object exists.
				/// </summary>
				void Awake ()
				{
						RemoveRightWeapon ();
						RemoveLeftWeapon ();
				}

				void Update ()
				{
						// The cooldown only counts down during gameplay, so a pause freezes it.
						if (Game.Instance.state == Game.GameState.Game) {
								if (delayTimer > 0)
										delayTimer -= Time.deltaTime;
						}
				}

				/// <summary>
				/// Cooldown example: bare hands have delayTime 0.5, so after one punch delayTimer
				/// is 0.5 and another attack is refused until about 0.5 s of gameplay time has
				/// passed.
				/// </summary>
				public void Attack ()
				{
						if (used && delayTimer <= 0) {
								switch (rightHand) {
								case WeaponType.Hands:
										// Punches alternate between two animations at random only
										// while the left hand is empty; with a torch only the
										// first one plays.
										if (leftHand == WeaponType.Hands) {
												animator.Play (Random.Range (0.0f, 1.0f) > 0.5f ? "Attack_1_Hands" : "Attack_2_Hands", 0, 0);
										} else {
												animator.Play ("Attack_1_Hands", 0, 0);
										}
										delayTimer = delayTime;
										break;
								case WeaponType.Dagger:
										animator.Play (Random.Range (0.0f, 1.0f) > 0.5f ? "Attack_1_Dagger" : "Attack_2_Dagger", 0, 0);
										delayTimer = delayTime;
										break;
								case WeaponType.OneHand:
										animator.Play (Random.Range (0.0f, 1.0f) > 0.5f ? "Attack_1_OneHand" : "Attack_2_OneHand", 0, 0);
										delayTimer = delayTime;
										break;
								case WeaponType.Spear:
										animator.Play ("Attack_Spear", 0, 0);
										delayTimer = delayTime;
										break;
								case WeaponType.Hammer:
										animator.Play ("Attack_Hammer", 0, 0);
										delayTimer = delayTime;
										break;
								// Attack does not launch the arrow: it replaces any loaded
								// projectile with a fresh arrow at bowArrowPos, and Shot launches
								// it later. Without matching arrows nothing happens and no
								// cooldown starts.
								case WeaponType.Bow:
										if (arrows == WeaponType.BowArrow && arrowsItem != null) {
												animator.Play ("Attack_Bow", 0, 0);
												delayTimer = delayTime;
												DeleteArrows ();
												bowArrowModel = Instantiate (Resources.Load<GameObject> ("Weapons/BowArrow"));
												bowArrowModel.transform.SetParent (bowArrowPos, false);
												bowArrowModel.transform.localPosition = Vector3.zero;
												bowArrowModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
										}
										break;
								// The crossbow fires at once through Shot without touching
								// delayTimer; it is limited by readyToShot and the loaded bolt
								// instead.
								case WeaponType.Crossbow:
										Shot ();
										break;
								case WeaponType.Boomerang:
										// Only plays the throw animation and disarms; the
										// boomerang itself is launched by Shot.
										if (boomerangModel != null && readyToShot) {
												delayTimer = delayTime;
												animator.Play ("Attack_Boomerang", 0, 0);
												readyToShot = false;
										}
										break;
								}
						}
				}

				/// <summary>
				/// Destroys whichever projectile models are loaded, at most one of each kind; the
				/// fields themselves are not reset here.
				/// </summary>
				void DeleteArrows ()
				{
						if (bowArrowModel != null)
								Destroy (bowArrowModel);
						if (crossbowBoltModel != null)
								Destroy (crossbowBoltModel);
						if (boomerangModel != null)
								Destroy (boomerangModel);
				}

				/// <summary>
				/// Launches the loaded projectile of the weapon in hand. The bow needs only a
				/// loaded arrow, the crossbow also needs readyToShot, and the boomerang needs only
				/// its model.
				/// </summary>
				public void Shot ()
				{
						if (rightHand == WeaponType.Bow && bowArrowModel != null) {
								Rigidbody rigidbody = bowArrowModel.AddComponent<Rigidbody> ();
								rigidbody.mass = 0.1f;
								rigidbody.isKinematic = rigidbody.useGravity = true;
								Arrow script = bowArrowModel.AddComponent<Arrow> ();
								script.lifeTime = 10;
								script.enemyLayer = 15;
								// Layers 11 to 15 are the layers the projectile reacts to, and
								// layer 15, counted as enemy, is one of them.
								script.collisionLayers = new int[] { 11, 12, 13, 14, 15 };
								// Weapon and ammunition damage add up, for example a bow with
								// damage 3 and arrows with damage 2 give an arrow with damage 5;
								// arrowsItem has to be an InventoryItemWeapon.
								script.damage = damage + ((InventoryItemWeapon)arrowsItem).damage;
								script.child = bowArrowModel.transform.GetChild (0).gameObject;
								script.trail = bowArrowModel.GetComponent<TrailRenderer> ();
								script.StartArrow (Camera.main.transform.forward * PlayerController.Instance.arrowVelocity);
								// Unparenting lets the arrow fly on its own instead of following
								// the hand anchor.
								bowArrowModel.transform.parent = null;
								bowArrowModel = null;
								UISounds.PlaySound ("attack");
								// The last arrow of the stack is shot too: at count 1 the stack is
								// removed.
								if (arrowsItem.Count > 1) {
										// For example a stack of 3 drops to 2 and the button shows
										// 2.
										arrowsItem.Count--;
										Game.Instance.gameUI.attackButtonCountText.text = arrowsItem.Count.ToString ();
								} else {
										DeleteArrows ();
										// The empty stack is removed from the inventory, and
										// arrows takes the weapon kind so the slot reads as empty.
										PlayerController.Instance.inventory.DropItem (arrowsItem);
										arrows = rightHand;
										arrowsItem = null;
										Game.Instance.gameUI.attackButtonCountText.text = "0";
										Game.Instance.gameUI.attackButtonSprite.sprite = Resources.Load<Sprite> ("Pics/ArrowEmpty");
								}
						} else if (rightHand == WeaponType.Crossbow && readyToShot && crossbowBoltModel != null) {
								readyToShot = false;
								crossbowBoltModel.transform.parent = null;
								// The bolt sits at crossbowBoltModelPos while loaded and is moved
								// to crossbowBoltShotPos so the flight starts from the muzzle.
								crossbowBoltModel.transform.position = crossbowBoltShotPos.position;
								crossbowBoltModel.transform.rotation = crossbowBoltShotPos.rotation;
								Rigidbody rigidbody = crossbowBoltModel.AddComponent<Rigidbody> ();
								rigidbody.mass = 0.1f;
								rigidbody.isKinematic = rigidbody.useGravity = true;
								Arrow script = crossbowBoltModel.AddComponent<Arrow> ();
								script.lifeTime = 10;
								script.enemyLayer = 15;
								script.collisionLayers = new int[] { 11, 12, 13, 14, 15 };
								script.damage = damage + ((InventoryItemWeapon)arrowsItem).damage;
								script.child = crossbowBoltModel.transform.GetChild (0).gameObject;
								script.trail = crossbowBoltModel.GetComponent<TrailRenderer> ();
								script.StartArrow (Camera.main.transform.forward * PlayerController.Instance.boltVelocity);
								crossbowBoltModel = null;
								animator.Play ("Attack_Crossbow", 0, 0);
								UISounds.PlaySound ("attack");
								if (arrowsItem.Count > 1) {
										arrowsItem.Count--;
										Game.Instance.gameUI.attackButtonCountText.text = arrowsItem.Count.ToString ();
								} else {
										DeleteArrows ();
										PlayerController.Instance.inventory.DropItem (arrowsItem);
										arrows = rightHand;
										arrowsItem = null;
										Game.Instance.gameUI.attackButtonCountText.text = "0";
										Game.Instance.gameUI.attackButtonSprite.sprite = Resources.Load<Sprite> ("Pics/BoltEmpty");
								}
						} else if (rightHand == WeaponType.Boomerang && boomerangModel != null) {
								readyToShot = false;
								boomerangModel.transform.parent = null;
								Boomerang script = boomerangModel.GetComponent<Boomerang> ();
								script.lifeTime = 10;
								script.enemyLayer = 15;
								script.collisionLayers = new int[] { 11, 12, 13, 14, 15 };
								script.damage = damage;
								script.StartBoomerang (Camera.main.transform.forward * PlayerController.Instance.boomerangVelocity);
								boomerangModel = null;
								if (rightItem.Count > 1) {
										rightItem.Count--;
										Game.Instance.gameUI.attackButtonCountText.text = rightItem.Count.ToString ();
								} else {
										// After the last boomerang is thrown, the right hand goes
										// back to bare hands. Used is set to false first so
										// RemoveRightWeapon skips its own unequip, then set to
										// true to take out fists and refresh the button.
										PlayerController.Instance.inventory.DropItem (rightItem);
										Game.Instance.gameUI.attackButtonCountText.text = string.Empty;
										Used = false;
										RemoveRightWeapon ();
										Used = true;
								}
						}
				}

				/// <summary>
				/// Puts a projectile model in the hand: a bolt only if bolt ammunition is equipped,
				/// and always a boomerang while one is held. Any other weapon only gets the loaded
				/// models cleared.
				/// </summary>
				public void Reload ()
				{
						DeleteArrows ();
						if (rightHand == WeaponType.Crossbow) {
								DeleteArrows ();
								if (arrows == WeaponType.CrossbowBolt && arrowsItem != null) {
										crossbowBoltModel = Instantiate (Resources.Load<GameObject> ("Weapons/CrossbowBolt"));
										crossbowBoltModel.transform.SetParent (crossbowBoltModelPos, false);
										crossbowBoltModel.transform.localPosition = Vector3.zero;
										crossbowBoltModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
								}
						} else if (rightHand == WeaponType.Boomerang) {
								DeleteArrows ();
								boomerangModel = Instantiate (Resources.Load<GameObject> ("Weapons/Boomerang"));
								boomerangModel.transform.SetParent (boomerangPos, false);
								boomerangModel.transform.localPosition = Vector3.zero;
								boomerangModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						}
				}

				/// <summary>
				/// Arms the crossbow or boomerang only when a loaded model exists, so calling it
				/// before Reload leaves the weapon unarmed; other weapons leave the flag as it is.
				/// </summary>
				public void ReadyToShot ()
				{
						if (rightHand == WeaponType.Crossbow) {
								readyToShot = (crossbowBoltModel != null);
						} else if (rightHand == WeaponType.Boomerang) {
								readyToShot = (boomerangModel != null);
						}
				}

				public void HitTarget ()
				{
						PlayerController.Instance.HitTarget ();
				}

				/// <summary>
				/// Resets the right hand to bare-handed stats and drops the model, but leaves
				/// arrows and arrowsItem untouched.
				/// </summary>
				public void RemoveRightWeapon ()
				{
						DeleteArrows ();
						rightHand = WeaponType.Hands;
						delayTime = 0.5f;
						rightItem = null;
						damage = 5;
						stoneDamage = 5;
						treeDamage = 5;
						distance = 1.2f;
						if (rightModel != null)
								Destroy (rightModel);
						if (used) {
								animator.Play ("None", 0, 0);
								Used = false;
						}
						// The null checks let Awake run this before Game.Instance exists.
						if (Game.Instance != null)
								Game.Instance.gameUI.attackButtonSprite.gameObject.SetActive (false);
						if (Game.Instance != null)
								Game.Instance.gameUI.weaponButtonSprite.sprite = Resources.Load<Sprite> ("Pics/Fist");
				}

				public void RemoveLeftWeapon ()
				{
						DeleteArrows ();
						// Unequipping a torch also turns off the player's torch object and
						// silences animator layer 1, the torch overlay layer that DressTorch
						// raises.
						if (leftHand == WeaponType.Torch) {
								PlayerController.Instance.torch.SetActive (false);
								PlayerController.Instance.torchScript.torchItem = null;
								animator.SetLayerWeight (1, 0);
								animator.Play ("None", 1, 0);
						}
						leftHand = WeaponType.Hands;
						leftItem = null;
						if (leftModel != null)
								Destroy (leftModel);
				}

				/// <summary>
				/// Clears the ammunition slot and refreshes the button only when a bow or crossbow
				/// is held.
				/// </summary>
				public void RemoveArrowsWeapon ()
				{
						DeleteArrows ();
						arrows = WeaponType.Hands;
						arrowsItem = null;
						if (rightHand == WeaponType.Bow || rightHand == WeaponType.Crossbow) {
								Used = used;
						}
				}

				/// <summary>
				/// Item types and keys with no case are ignored. Weapon keys hide the attack button
				/// and then call Used = used so it shows again if the weapon is out; the ammunition
				/// Dress methods do their own refresh.
				/// </summary>
				public void DressItem (InventoryItem item)
				{
						DeleteArrows ();
						switch (item.type) {
						case Items.ItemType.Weapon:
								Game.Instance.gameUI.attackButtonSprite.gameObject.SetActive (false);
								switch (item.key) {
								case Items.ItemKey.Dagger:
										DressDagger (item);
										Used = used;
										break;
								case Items.ItemKey.Axe:
										DressOneHand (item);
										Used = used;
										break;
								case Items.ItemKey.Spear:
										DressSpear (item);
										Used = used;
										break;
								case Items.ItemKey.Hammer:
										DressHammer (item);
										Used = used;
										break;
								case Items.ItemKey.Bow:
										DressBow (item);
										Used = used;
										break;
								case Items.ItemKey.BowArrow:
										DressBowArrow (item);
										break;
								case Items.ItemKey.Crossbow:
										DressCrossbow (item);
										Used = used;
										break;
								case Items.ItemKey.CrossbowBolt:
										DressCrossbowBolt (item);
										break;
								case Items.ItemKey.Boomerang:
										DressBoomerang (item);
										Used = used;
										break;
								}
								break;
						case Items.ItemType.Other:
								if (item.key == Items.ItemKey.Torch) {
										DressTorch (item);
								}
								break;
						}
				}

				/// <summary>
				/// Shared pattern of the melee Dress methods: destroy the old right model, copy all
				/// four stats and the delay from the item, and create the new model inactive so
				/// that Used decides whether it shows.
				/// </summary>
				void DressDagger (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.Dagger;
						string model = "Weapons/StoneDagger";
						switch (item.key) {
						case Items.ItemKey.Dagger:
								model = "Weapons/StoneDagger";
								damage = iiw.damage;
								distance = iiw.distance;
								stoneDamage = iiw.stoneDamage;
								treeDamage = iiw.treeDamage;
								break;
						}
						rightModel = Instantiate (Resources.Load<GameObject> (model));
						rightModel.transform.SetParent (daggerPos, false);
						rightModel.transform.localPosition = Vector3.zero;
						rightModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						rightModel.SetActive (false);
						rightItem = item;
						delayTime = iiw.delay;
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				/// <summary>
				/// The Axe key fills the one-handed slot; the left hand is kept, so a torch can
				/// stay lit next to it.
				/// </summary>
				void DressOneHand (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.OneHand;
						string model = "Weapons/StoneAxe";
						switch (item.key) {
						case Items.ItemKey.Axe:
								model = "Weapons/StoneAxe";
								damage = iiw.damage;
								distance = iiw.distance;
								stoneDamage = iiw.stoneDamage;
								treeDamage = iiw.treeDamage;
								break;
						}
						rightModel = Instantiate (Resources.Load<GameObject> (model));
						rightModel.transform.SetParent (oneHandPos, false);
						rightModel.transform.localPosition = Vector3.zero;
						rightModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						rightModel.SetActive (false);
						rightItem = item;
						delayTime = iiw.delay;
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				void DressSpear (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						// The spear takes both hands, so any torch is removed first.
						RemoveLeftWeapon ();
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.Spear;
						string model = "Weapons/StoneSpear";
						switch (item.key) {
						case Items.ItemKey.Spear:
								model = "Weapons/StoneSpear";
								damage = iiw.damage;
								distance = iiw.distance;
								stoneDamage = iiw.stoneDamage;
								treeDamage = iiw.treeDamage;
								break;
						}
						rightModel = Instantiate (Resources.Load<GameObject> (model));
						rightModel.transform.SetParent (spearPos, false);
						rightModel.transform.localPosition = Vector3.zero;
						rightModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						rightModel.SetActive (false);
						rightItem = item;
						delayTime = iiw.delay;
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				void DressHammer (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						// The hammer takes both hands, so any torch is removed first.
						RemoveLeftWeapon ();
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.Hammer;
						string model = "Weapons/StoneHammer";
						switch (item.key) {
						case Items.ItemKey.Hammer:
								model = "Weapons/StoneHammer";
								damage = iiw.damage;
								distance = iiw.distance;
								stoneDamage = iiw.stoneDamage;
								treeDamage = iiw.treeDamage;
								break;
						}
						rightModel = Instantiate (Resources.Load<GameObject> (model));
						rightModel.transform.SetParent (hammerPos, false);
						rightModel.transform.localPosition = Vector3.zero;
						rightModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						rightModel.SetActive (false);
						rightItem = item;
						delayTime = iiw.delay;
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				/// <summary>
				/// Only damage is copied, so distance, stone damage and tree damage keep the values
				/// of the previous weapon. The bow clears the left hand and, unless arrows are
				/// equipped, the ammunition slot as well.
				/// </summary>
				void DressBow (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.Bow;
						string model = "Weapons/Bow";
						switch (item.key) {
						case Items.ItemKey.Bow:
								model = "Weapons/Bow";
								damage = iiw.damage;
								break;
						}
						rightModel = Instantiate (Resources.Load<GameObject> (model));
						rightModel.transform.SetParent (bowPos, false);
						rightModel.transform.localPosition = Vector3.zero;
						rightModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						rightModel.SetActive (false);
						rightItem = item;
						delayTime = iiw.delay;
						if (leftHand != WeaponType.Hands)
								RemoveLeftWeapon ();
						if (arrows != WeaponType.BowArrow) {
								RemoveArrowsWeapon ();
								Game.Instance.gameUI.attackButtonSprite.sprite = Resources.Load<Sprite> ("Pics/ArrowEmpty");
						}
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				/// <summary>
				/// Arrows can be equipped without a bow; the button only changes while a bow or
				/// crossbow is held.
				/// </summary>
				void DressBowArrow (InventoryItem item)
				{
						arrows = WeaponType.BowArrow;
						arrowsItem = item;
						if (rightHand == WeaponType.Bow || rightHand == WeaponType.Crossbow) {
								Used = used;
						}
				}

				/// <summary>
				/// Like the bow, only damage is copied from the item. RemoveLeftWeapon is called
				/// unless leftHand is CrossbowBolt, and the ammunition slot is kept.
				/// </summary>
				void DressCrossbow (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.Crossbow;
						string model = "Weapons/Crossbow";
						switch (item.key) {
						case Items.ItemKey.Crossbow:
								model = "Weapons/Crossbow";
								damage = iiw.damage;
								break;
						}
						rightModel = Instantiate (Resources.Load<GameObject> (model));
						rightModel.transform.SetParent (crossbowPos, false);
						rightModel.transform.localPosition = Vector3.zero;
						rightModel.transform.localRotation = Quaternion.Euler (Vector3.zero);
						rightModel.SetActive (false);
						rightItem = item;
						delayTime = iiw.delay;
						if (leftHand != WeaponType.CrossbowBolt)
								RemoveLeftWeapon ();
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				/// <summary>
				/// Bolts can be equipped without a crossbow; the button only changes while a bow or
				/// crossbow is held.
				/// </summary>
				void DressCrossbowBolt (InventoryItem item)
				{
						arrows = WeaponType.CrossbowBolt;
						arrowsItem = item;
						if (rightHand == WeaponType.Bow || rightHand == WeaponType.Crossbow) {
								Used = used;
						}
				}

				/// <summary>
				/// No model is created here; the visible boomerang comes from Reload. Distance,
				/// stone damage and tree damage keep the values of the previous weapon.
				/// </summary>
				void DressBoomerang (InventoryItem item)
				{
						if (rightModel != null)
								Destroy (rightModel);
						InventoryItemWeapon iiw = (InventoryItemWeapon)item;
						rightHand = WeaponType.Boomerang;
						damage = iiw.damage;
						rightItem = item;
						delayTime = iiw.delay;
						Game.Instance.gameUI.weaponButtonSprite.sprite = Items.SpriteOfItem (item.key);
				}

				void DressTorch (InventoryItem item)
				{
						if (leftModel != null)
								Destroy (leftModel);
						leftHand = WeaponType.Torch;
						// A torch from a stacked item is split off: for example a stack count of 4
						// becomes 3 and one new individual torch item is created, and that
						// individual item is the one held and given to the torch script.
						if (item.plural) {
								PlayerController.Instance.inventory.SetPluralItemCount (Items.ItemKey.Torch, PlayerController.Instance.inventory.GetPluralItemCount (Items.ItemKey.Torch) - 1);
								InventoryItem individualItem = PlayerController.Instance.inventory.AddIndividualItem (Items.ItemKey.Torch);
								PlayerController.Instance.torchScript.torchItem = (InventoryItemTorch)individualItem;
								leftItem = individualItem;
						} else {
								PlayerController.Instance.torchScript.torchItem = (InventoryItemTorch)item;
								leftItem = item;
						}
						// Two-handed weapons cannot be held next to a torch, so they are removed,
						// which leaves the player bare-handed on the right.
						if (rightHand == WeaponType.Spear || rightHand == WeaponType.Hammer || rightHand == WeaponType.Bow || rightHand == WeaponType.Crossbow) {
								RemoveRightWeapon ();
						}
						PlayerController.Instance.torch.SetActive (true);
						// Animator layer 1 carries the torch pose, and RemoveLeftWeapon sets its
						// weight back to 0.
						animator.SetLayerWeight (1, 0.94f);
						animator.Play ("TakeOut", 1, 0);
				}
		}
}
