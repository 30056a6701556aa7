/*
 * Checks rules that cross the bag, crafting, food, health, saving, chunks and weapons: the order
 * Escape closes nested dialogs, crafts the stock cannot pay, crafting stopped part way, eating the
 * last food, damage from hunger and lack of air, bar warnings, buildings kept in a slot, chunk
 * refresh and ammo that must fit the weapon. Dialog reads the bag's crafting dialog box anew on
 * each use.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;

public class RuleTests : Fresh
{
	static CraftingDialogBox Dialog => BagUI.craftingDialogBox;

	[Fact]
	public void EscapeInTheBagClosesTheInnermostDialogFirst()
	{
		NewGame();
		Give(Items.ItemKey.Wood, 5);
		Run("click bagButton");
		// Selecting wood and clicking drop opens the drop dialog, then the torch recipe opens the
		// crafting dialog, so both show at once.
		Click(Item(Items.ItemKey.Wood).ui.gameObject);
		Run("click dropButton", "click commonButton");
		Click(Craft.Instance.torch.ui.gameObject);
		Assert.True(Shown(BagUI.dialogBox) && Shown(Dialog));
		// Escape closes the drop dialog first, then the crafting dialog with the bag still open,
		// then the bag; wood stays at 5, so nothing was dropped.
		Run("key Escape");
		Assert.True(!Shown(BagUI.dialogBox) && Shown(Dialog));
		Run("key Escape");
		Assert.False(Shown(Dialog));
		Assert.Equal(Game.GameState.Bag, Game.Instance.state);
		Run("key Escape");
		Assert.Equal(Game.GameState.Game, Game.Instance.state);
		Assert.Equal(5, Has(Items.ItemKey.Wood));
	}

	[Fact]
	public void TheCraftingDialogRefusesWhatTheStockCannotPay()
	{
		NewGame();
		// With one wood the dagger cannot be paid: Ok leaves the dialog open, no crafting starts,
		// the second ingredient count turns red and the wood stays.
		Give(Items.ItemKey.Wood, 1);
		Run("click bagButton", "click weaponButton");
		Click(Craft.Instance.dagger.ui.gameObject);
		Run("click CraftOk");
		Assert.True(Shown(Dialog) && !Shown(UI.processUI));
		Assert.Equal(new Color(1, 0, 0, 1), Dialog.ingredients[1].ui.countLabel.color);
		Assert.Equal((Game.GameState.Bag, 1), (Game.Instance.state, Has(Items.ItemKey.Wood)));
		Run("click CraftCancel");
		// For the arrow one CraftLess sets the count to 10, and Ok then starts crafting and spends
		// the single wood.
		Click(Craft.Instance.arrow.ui.gameObject);
		Run("click CraftLess");
		Assert.Equal("10", Dialog.countText.text);
		Run("click CraftOk");
		Assert.True(Shown(UI.processUI));
		Assert.Equal(0, Has(Items.ItemKey.Wood));
	}

	[Fact]
	public void AHitOrTheBagStopsCraftingWithoutRefund()
	{
		NewGame();
		Give(Items.ItemKey.Wood, 4);
		Run("click bagButton", "click commonButton");
		Click(Craft.Instance.torch.ui.gameObject);
		// Two CraftMore ask for three torches; after 2.1 s the text reads Making: 1/3 with 4
		// torches and 2 of the 4 wood left.
		Run("click CraftMore", "click CraftMore", "click CraftOk", "wait 2.1");
		Assert.Equal(("Making: 1/3", 4, 2), (UI.processText.text, Has(Items.ItemKey.Torch), Has(Items.ItemKey.Wood)));
		// A hit stops crafting: 3 s later nothing is in progress, the view is unlocked and torches
		// and wood are still 4 and 2, so spent wood is not returned.
		Player.GetHit(5);
		Run("wait 3");
		Assert.False(Shown(UI.processUI) || Player.fps.locked);
		Assert.Equal((4, 2), (Has(Items.ItemKey.Torch), Has(Items.ItemKey.Wood)));
		Run("click bagButton");
		Click(Craft.Instance.torch.ui.gameObject);
		// Opening the bag during a new craft also stops it: no torch is added and wood drops to 1.
		Run("click CraftOk", "wait 1", "click bagButton", "click CloseBag", "wait 2");
		Assert.False(Shown(UI.processUI));
		Assert.Equal((4, 1), (Has(Items.ItemKey.Torch), Has(Items.ItemKey.Wood)));
	}

	[Fact]
	public void EatingTheLastFoodDropsTheStack()
	{
		NewGame();
		// Eating the only grill empties the bag, clears the selection, destroys its UI object so
		// it compares equal to null, and hides the food menu and drop button.
		Give(Items.ItemKey.Grill, 1);
		InventoryItem grill = Item(Items.ItemKey.Grill);
		Run("click bagButton");
		Click(grill.ui.gameObject);
		Run("click eatingButton", "wait 0.02");
		Assert.Empty(Bag.items);
		Assert.Null(Bag.selectedItem);
		Assert.True(grill.ui == null);
		Assert.False(Shown(BagUI.foodMenu) || Shown(BagUI.dropButton));
	}

	[Fact]
	public void HungerAndLackOfAirHurtAndAddUp()
	{
		NewGame();
		// Eight seconds backwards and twenty under water drain oxygen to 0; health then falls 15
		// to 25 in two seconds.
		Run("move 0 -1", "wait 8", "move 0 0", "wait 20");
		Assert.Equal(0f, Player.Oxygen);
		float health = Player.Health;
		Run("wait 2");
		Assert.InRange(health - Player.Health, 15f, 25f);
		// With satiety also 0 the loss grows to 25 to 35 in two seconds, so the two drains add up.
		Player.Satiety = 0;
		health = Player.Health;
		Run("wait 2");
		Assert.InRange(health - Player.Health, 25f, 35f);
		// Back on land only hunger hurts: 7 to 13 in two seconds.
		Run("move 0 1", "wait 1", "move 0 0");
		health = Player.Health;
		Run("wait 2");
		Assert.InRange(health - Player.Health, 7f, 13f);
		Run("click satietyButton");
		health = Player.Health;
		Run("wait 2");
		Assert.True(Player.Health > health);
	}

	[Fact]
	public void BarsHighlightAndPulseBelowTheirThresholds()
	{
		NewGame();
		// Health 30 after a hit of 70 shows no warning, while 29.9 turns on the highlight and
		// pulse, so the health warning starts below 30.
		Player.GetHit(70);
		Assert.False(Shown(UI.healthBarHighlight) || UI.healthBarTweener.Enabled);
		Player.GetHit(0.1f);
		Assert.True(Shown(UI.healthBarHighlight) && UI.healthBarTweener.Enabled);
		Player.GetHit(5);
		// Satiety 35 shows no warning and 34.9 does, so its threshold is below 35.
		Player.Satiety = 35;
		Assert.False(Shown(UI.satietyBarHighlight) || UI.satietyBarTweener.Enabled);
		Player.Satiety = 34.9f;
		Assert.True(Shown(UI.satietyBarHighlight) && UI.satietyBarTweener.Enabled);
		Run("wait 2");
		// The red overlay alpha follows 0.5 minus health over 100 within 0.011; for health near 25
		// it is about 0.25.
		Assert.InRange(UI.redRect.color.a - (0.5f - Player.Health / 100), -0.011f, 0.011f);
		// Fifty samples over one second must spread the health bar alpha by more than 0.5; the
		// refills then clear both highlights and restore alpha 1.
		float[] alphas = Enumerable.Range(0, 50).Select(i => { Run("wait 0.02"); return UI.healthBar.color.a; }).ToArray();
		Run("click healthButton", "click satietyButton");
		Assert.False(Shown(UI.healthBarHighlight) || Shown(UI.satietyBarHighlight));
		Assert.Equal((1f, 1f), (UI.healthBar.color.a, UI.satietyBar.color.a));
		Assert.True(alphas.Max() - alphas.Min() > 0.5f, "the health bar pulses: alpha " + alphas.Min() + ".." + alphas.Max());
	}

	[Fact]
	public void ASlotKeepsPlacedBuildingsTheirStateAndTorchTime()
	{
		NewGame();
		// A door is placed and opened, then a bonfire placed to the right, and 10 s pass before
		// saving slot 2 and loading it.
		Give(Items.ItemKey.Torch, 2);
		Dress(Item(Items.ItemKey.Torch));
		GoToClearing();
		Build(Items.ItemKey.Door);
		Approach();
		Run("click actionButton", "look 90 0", "wait 0.1");
		Build(Items.ItemKey.Bonfire);
		Run("wait 10");
		SaveIn(2);
		LoadFrom(2);
		// The loaded slot keeps both buildings in placing order, the door open with its leaf at
		// 270, the bonfire timer at 109 to 110.5 and the held torch at 105 to 108, with one torch
		// left in the stack.
		Assert.Equal(new[] { "Door", "Bonfire" }, Building.Instance.buildings.Select(b => b.name));
		Door door = Find("Door").GetComponent<Door>();
		Assert.True(door.open);
		Assert.Equal(270f, door.leaf.localRotation.eulerAngles.y, 1);
		Assert.InRange(Find("Bonfire").GetComponent<Bonfire>().timer, 109f, 110.5f);
		InventoryItemTorch torch = Bag.items.OfType<InventoryItemTorch>().Single(t => !t.plural);
		Assert.InRange(torch.torchTime, 105f, 108f);
		Assert.Equal(1, Has(Items.ItemKey.Torch));
	}

	[Fact]
	public void ChunksRefreshOnlyPastTheMargin()
	{
		NewGame();
		// After 4.5 s forward z is under 50 and Tree_3 is not loaded; half a second more loads it,
		// while Stone_0 is still the same object.
		GameObject stone = Find("Stone_0");
		Run("move 0 1", "wait 4.5", "move 0 0");
		Assert.True(Player.transform.position.z < 50);
		Assert.Null(Find("Tree_3"));
		Run("move 0 1", "wait 0.5", "move 0 0", "wait 0.1");
		Assert.NotNull(Find("Tree_3"));
		Assert.Equal(stone, Find("Stone_0"));
	}

	[Fact]
	public void TheBowRefusesBoltsAndATorchEmptiesARangedHand()
	{
		NewGame();
		// Dressing the bow after the crossbow and its bolts empties the ammo field and returns the
		// bolts to the bag container.
		Give(Items.ItemKey.CrossbowBolt, 5);
		Give(Items.ItemKey.Torch, 1);
		Dress(Bag.AddIndividualItem(Items.ItemKey.Crossbow));
		Dress(Item(Items.ItemKey.CrossbowBolt));
		Dress(Bag.AddIndividualItem(Items.ItemKey.Bow));
		Assert.Equal((Weapons.WeaponType.Hands, null), (Player.weapons.arrows, Player.weapons.arrowsItem));
		Assert.Equal(BagUI.invenoryContainer, Item(Items.ItemKey.CrossbowBolt).ui.rtform.parent);
		Run("click weaponButton");
		Assert.Equal(("ArrowEmpty", "0"), (UI.attackButtonSprite.sprite.name, UI.attackButtonCountText.text));
		// Dressing a torch takes the bow out of the right hand, so the weapon button shows the
		// fist.
		Dress(Item(Items.ItemKey.Torch));
		Assert.Equal((Weapons.WeaponType.Hands, Weapons.WeaponType.Torch), (Player.weapons.rightHand, Player.weapons.leftHand));
		Assert.Equal("Fist", UI.weaponButtonSprite.sprite.name);
	}
}
