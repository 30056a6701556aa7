/*
 * Checks weapons: dressing items into the hand and ammo fields, the weapon button taking a weapon
 * out and putting it away, melee pace and damage, shots that use ammo, a thrown boomerang, and how
 * long a torch burns. Nearest returns the Animal on the closest object with the given name,
 * measured from the player's position when it is called; First throws if no object has that name.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;

public class WeaponTests : Fresh
{
	static Weapons Hands => Player.weapons;
	static Animal Nearest(string kind) => Engine.Objects.Where(o => o.name == kind).OrderBy(o => Vector3.Distance(o.transform.position, Player.transform.position)).First().GetComponent<Animal>();

	[Fact]
	public void DressingFillsTheHandsAndTheWeaponButtonTakesOut()
	{
		NewGame();
		Give(Items.ItemKey.Torch, 2);
		Give(Items.ItemKey.BowArrow, 10);
		InventoryItem dagger = Bag.AddIndividualItem(Items.ItemKey.Dagger), spear = Bag.AddIndividualItem(Items.ItemKey.Spear), bow = Bag.AddIndividualItem(Items.ItemKey.Bow);
		// Dressing one torch from a stack of two puts it in the left hand field and shows the
		// player's torch, leaving 1 in the stack.
		Dress(Item(Items.ItemKey.Torch));
		Assert.Equal(Weapons.WeaponType.Torch, Hands.leftHand);
		Assert.True(Shown(Player.torch));
		Assert.Equal(1, Has(Items.ItemKey.Torch));
		Assert.Equal(BagUI.leftHandField, Hands.leftItem.ui.rtform.parent);
		Dress(dagger);
		Assert.Equal((Weapons.WeaponType.Dagger, Weapons.WeaponType.Torch), (Hands.rightHand, Hands.leftHand));
		Assert.Equal(BagUI.rightHandField, dagger.ui.rtform.parent);
		Assert.Equal("Dagger", UI.weaponButtonSprite.sprite.name);
		// The spear in the right hand empties the left hand and hides the torch.
		Dress(spear);
		Assert.Equal((Weapons.WeaponType.Spear, Weapons.WeaponType.Hands), (Hands.rightHand, Hands.leftHand));
		Assert.False(Shown(Player.torch));
		Dress(bow);
		Dress(Item(Items.ItemKey.BowArrow));
		Assert.Equal((Weapons.WeaponType.Bow, Weapons.WeaponType.BowArrow), (Hands.rightHand, Hands.arrows));
		Assert.Equal(BagUI.arrowsField, Hands.arrowsItem.ui.rtform.parent);

		// The weapon button toggles Used together with the attack button and aim; with the bow out
		// it shows Arrow and 10.
		Run("click weaponButton");
		Assert.True(Hands.Used && Shown(UI.attackButtonSprite) && Shown(UI.aim));
		Assert.Equal(("Arrow", "10"), (UI.attackButtonSprite.sprite.name, UI.attackButtonCountText.text));
		Run("click weaponButton");
		Assert.False(Hands.Used || Shown(UI.attackButtonSprite) || Shown(UI.aim));

		Run("click bagButton");
		// Undressing the right hand returns the bow to the bag container and leaves bare hands.
		Click(bow.ui.gameObject);
		Assert.True(Shown(BagUI.undressRightHandButton));
		Run("click undressRightHandButton");
		Assert.Equal(Weapons.WeaponType.Hands, Hands.rightHand);
		Assert.Equal(BagUI.invenoryContainer, bow.ui.rtform.parent);
	}

	[Fact]
	public void HoldingAttackSwingsAtTheWeaponsPaceWithItsDamage()
	{
		NewGame();
		Dress(Bag.AddIndividualItem(Items.ItemKey.Dagger));
		Animal roo = Nearest("Kangaroo");
		// Holding attack for 0.6 s gives two swing sounds, and the kangaroo's health ends between
		// 12 and 28.
		Run("look -90 0", "click weaponButton", "wait 0.6");
		Hold("0.6");
		Run("wait 0.5");
		Assert.Equal(2, Count("sound: bag"));
		Assert.InRange(roo.Health, 12f, 28f);
	}

	[Fact]
	public void EachShotUsesOneFliesAndHurtsWhatItMeets()
	{
		NewGame();
		Give(Items.ItemKey.CrossbowBolt, 2);
		Dress(Bag.AddIndividualItem(Items.ItemKey.Crossbow));
		Dress(Item(Items.ItemKey.CrossbowBolt));
		Animal croc = Nearest("Crocodile");
		// Pressing attack with the crossbow aimed at the crocodile creates an Arrow at once;
		// afterwards one bolt is left and the label fill is its health over 150.
		Run("move 1 0", "wait 2.5", "move 0 0", "look 90 -11", "click weaponButton", "wait 0.7");
		Run("down attackButton");
		Assert.NotNull(One<Arrow>());
		Run("up attackButton", "wait 0.3");
		Assert.Equal("1", UI.attackButtonCountText.text);
		Assert.InRange(croc.Health, 40f, 80f);
		Assert.Equal(("Crocodile", croc.Health / 150), (UI.objectLabel.text.text, UI.objectLabel.foreGround.fillAmount));
		// The label still shows 3 s after the hit and is hidden by 4.5 s.
		Run("wait 3");
		Assert.True(Shown(UI.objectLabel.parentGO));
		Run("wait 1.5");
		Assert.False(Shown(UI.objectLabel.parentGO));
		// Holding for 3 s fires the last bolt: two attack sounds in all, the count 0 and the
		// BoltEmpty sprite.
		Hold("3");
		Assert.Equal(2, Count("sound: attack"));
		Assert.Equal(("0", "BoltEmpty"), (UI.attackButtonCountText.text, UI.attackButtonSprite.sprite.name));
		Assert.Equal(0, Has(Items.ItemKey.CrossbowBolt));

		// A thrown boomerang destroys the kangaroo, which then compares equal to null, and leaves
		// neither the bag nor the right hand holding it.
		Give(Items.ItemKey.Boomerang, 1);
		Dress(Item(Items.ItemKey.Boomerang));
		Animal roo = Nearest("Kangaroo");
		Run("look 180 11", "wait 0.6");
		Hold("0.5");
		Run("wait 1");
		Assert.True(roo == null);
		Assert.Equal((0, Weapons.WeaponType.Hands), (Has(Items.ItemKey.Boomerang), Hands.rightHand));
		Assert.Equal("Fist", UI.attackButtonSprite.sprite.name);
	}

	[Fact]
	public void TheTorchBurnsDownAndGoesOut()
	{
		NewGame();
		Give(Items.ItemKey.Torch, 2);
		Dress(Item(Items.ItemKey.Torch));
		InventoryItemTorch held = Player.torchScript.torchItem;
		Assert.True(Shown(Player.torch) && !held.plural);
		Assert.Equal(1, Has(Items.ItemKey.Torch));
		// Sixty seconds burn half the torch bar, which fits a full torch lasting 120 s.
		Run("wait 60");
		Assert.Equal(0.5f, UI.torchButtonFilling.fillAmount, 1);
		// Thirty seconds paused burn nothing.
		Run("click Pause", "wait 30", "click Resume");
		Assert.Equal(0.5f, UI.torchButtonFilling.fillAmount, 1);
		// After 61 s more the torch is out: the held item leaves the bag, the left hand is bare
		// and the bar is empty, while the other torch stays in the stack.
		Run("wait 61");
		Assert.False(Shown(Player.torch));
		Assert.DoesNotContain(Bag.items, i => ReferenceEquals(i, held));
		Assert.Equal((Weapons.WeaponType.Hands, 0f), (Hands.leftHand, UI.torchButtonFilling.fillAmount));
		Assert.Equal(1, Has(Items.ItemKey.Torch));
	}
}
