/*
 * Xunit tests that drive the game's bag screen through helpers from the Fresh base class and then
 * assert on the Game, Bag, BagUI, UI and Player state. They cover opening the bag and switching
 * its tabs, the per-item menus, confirming a drop, eating, timed crafting and cancelling it,
 * emptying a container and grilling at a bonfire. Every test starts with NewGame. Each then acts
 * through command strings given to Run ("click …", "wait …", "look …", "key …") or by clicking
 * game objects directly.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;

public class BagTests : Fresh
{
	/// <summary>
	/// Shorthands for the two singletons that the assertions read after each action.
	/// </summary>
	static Game G => Game.Instance;
	static Craft Recipes => Craft.Instance;

	[Fact]
	public void BagOpensWithTabsSortedItemsAndItemMenus()
	{
		NewGame();
		Give(Items.ItemKey.Wood, 2);
		Give(Items.ItemKey.Meat, 1);
		Give(Items.ItemKey.Floor, 1);
		Give(Items.ItemKey.Torch, 1);
		InventoryItem dagger = Bag.AddIndividualItem(Items.ItemKey.Dagger);
		Run("click bagButton");
		// Opening the bag is expected to pause time (timeScale 0), and the Escape step at the end
		// expects timeScale to be back at 1.
		Assert.Equal((Game.GameState.Bag, 0f), (G.state, Time.timeScale));
		Assert.True(Shown(BagUI.commonUI) && Shown(BagUI.playerField) && Shown(BagUI.bagUI));
		Assert.Equal(("100/100", "100/100"), (BagUI.hpText.text, BagUI.satietyText.text));
		// The expected order differs from the order in which the items were given (Wood, Meat,
		// Floor, Torch, Dagger), so the bag must reorder its slots rather than keep insertion
		// order.
		Assert.Equal(new[] { Items.ItemKey.Torch, Items.ItemKey.Meat, Items.ItemKey.Dagger, Items.ItemKey.Wood, Items.ItemKey.Floor }, Bag.items.Select(i => i.key));
		// Each slot sits 70 units to the right of the one before it, so five items span 0 to 280.
		Assert.Equal(new[] { 0f, 70, 140, 210, 280 }, Bag.items.Select(i => i.ui.rtform.anchoredPosition.x));
		// With five items the scroll bar stays hidden. The second half of the test fills the bag
		// with every key and expects it to be shown.
		Assert.False(Shown(BagUI.invenoryContainerScrollBar));

		foreach ((string tab, RectTransform field) in new[] { ("commonButton", BagUI.craftFieldCommon), ("weaponButton", BagUI.craftFieldWeapon),
			("buildingsButton", BagUI.craftFieldBuildings), ("farmingButton", BagUI.craftFieldFarming), ("playerButton", BagUI.playerField) })
		{
			Run("click " + tab);
			Assert.True(Shown(field));
			// Exactly one of the five fields is visible after each tab click, so the tabs replace
			// one another instead of stacking.
			Assert.Equal(1, new[] { BagUI.craftFieldCommon, BagUI.craftFieldWeapon, BagUI.craftFieldBuildings, BagUI.craftFieldFarming, BagUI.playerField }.Count(Shown));
		}

		Click(Item(Items.ItemKey.Meat).ui.gameObject);
		Assert.True(Shown(BagUI.foodMenu) && Shown(BagUI.dropButton));
		// These are meat's food values, 10 health and 30 satiety, which the eating test relies on.
		Assert.Equal(("10", "30"), (BagUI.foodHPValue.text, BagUI.foodSatietyValue.text));
		Click(Item(Items.ItemKey.Floor).ui.gameObject);
		Assert.True(Shown(BagUI.buildingsMenu) && !Shown(BagUI.foodMenu));
		Click(dagger.ui.gameObject);
		Assert.True(Shown(BagUI.weaponsMenu) && Shown(BagUI.damaguUI) && !Shown(BagUI.buildingsMenu));
		Assert.Equal("20", BagUI.damageValue.text);
		Click(Item(Items.ItemKey.Torch).ui.gameObject);
		// The torch opens the weapons menu but shows neither the damage panel nor the defence
		// panel.
		Assert.True(Shown(BagUI.weaponsMenu) && !Shown(BagUI.damaguUI) && !Shown(BagUI.defendUI));
		Run("click CloseBag");
		Assert.Equal(Game.GameState.Game, G.state);

		// Gives one of each item key that is not already in the bag. The container height of 540
		// checked below depends on that item count.
		foreach (Items.ItemKey key in System.Enum.GetValues<Items.ItemKey>().Where(k => !Bag.items.Any(i => i.key == k))) Give(key, 1);
		Run("click bagButton");
		Assert.True(Shown(BagUI.invenoryContainerScrollBar));
		Assert.Equal(540f, BagUI.invenoryContainer.sizeDelta.y);
		Run("key Escape");
		Assert.Equal((Game.GameState.Game, 1f), (G.state, Time.timeScale));
	}

	[Fact]
	public void DropAsksFirst()
	{
		NewGame();
		Give(Items.ItemKey.Wood, 5);
		Run("click bagButton");
		Click(Item(Items.ItemKey.Wood).ui.gameObject);
		Run("click dropButton");
		Assert.True(Shown(BagUI.dialogBox));
		Assert.Equal("Do you want to remove it?", BagUI.dialogBox.message.text);
		Run("click DialogCancel");
		Assert.False(Shown(BagUI.dialogBox));
		Assert.Equal(5, Has(Items.ItemKey.Wood));
		// Run takes several commands in order. Confirming the drop removes the whole stack of 5
		// wood, not just one, and hides the drop button.
		Run("click dropButton", "click DialogOk");
		Assert.Empty(Bag.items);
		Assert.False(Shown(BagUI.dialogBox) || Shown(BagUI.dropButton));
	}

	[Fact]
	public void EatingRaisesHealthAndSatietyAndUsesOne()
	{
		NewGame();
		Give(Items.ItemKey.Meat, 2);
		Player.GetHit(30);
		Player.Satiety = 50;
		Run("click bagButton");
		Click(Item(Items.ItemKey.Meat).ui.gameObject);
		Run("click eatingButton");
		// Health is 100 − 30 = 70 before eating and satiety is 50. One meat adds 10 and 30, so
		// both end at 80.
		Assert.Equal((80f, 80f), (Player.Health, Player.Satiety));
		Assert.Equal(1, Has(Items.ItemKey.Meat));
		Assert.Equal(("80/100", "80/100"), (BagUI.hpText.text, BagUI.satietyText.text));
	}

	[Fact]
	public void CraftingListsRecipesCountsAndMakesNInTurn()
	{
		NewGame();
		Give(Items.ItemKey.Wood, 3);
		Run("click bagButton", "click weaponButton");
		CraftingItem[] weapons = Recipes.craftingItemList.Where(c => c.craftType == Craft.CraftType.Weapon).ToArray();
		// Nine weapon recipes are expected, and recipe i is placed at y = −80·i under the weapon
		// field.
		Assert.Equal(9, weapons.Length);
		Assert.All(weapons, c => Assert.True(Shown(c.ui) && c.ui.rtform.parent == BagUI.craftFieldWeapon));
		Assert.Equal(weapons.Select((c, i) => -80f * i), weapons.Select(c => c.ui.rtform.anchoredPosition.y));
		// With only 3 wood in the bag, the dagger's first ingredient count is expected green
		// (0,1,0) and its second red (1,0,0).
		Assert.Equal(new Color(0, 1, 0), Recipes.dagger.ingredients[0].ui.countLabel.color);
		Assert.Equal(new Color(1, 0, 0), Recipes.dagger.ingredients[1].ui.countLabel.color);

		Click(Recipes.arrow.ui.gameObject);
		Assert.True(Shown(BagUI.craftingDialogBox));
		Assert.Equal("10", BagUI.craftingDialogBox.countText.text);
		Run("click CraftMore");
		// The arrow dialog starts at a count of 10, and CraftMore raises it to 20, which runs as
		// two batches ("0/2").
		Assert.Equal("20", BagUI.craftingDialogBox.countText.text);
		Run("click CraftOk");
		Assert.Equal(Game.GameState.Game, G.state);
		Assert.True(Shown(UI.processUI));
		// Wood falls from 3 to 2 as soon as crafting starts, so a batch takes its wood when it
		// begins.
		Assert.Equal(("Making: 0/2", 2), (UI.processText.text, Has(Items.ItemKey.Wood)));
		Run("wait 2");
		// Progress near 0.5 after 2 s means a batch takes about 4 s.
		Assert.InRange(UI.processProgressBar.fillAmount, 0.4f, 0.6f);
		Run("wait 2.1");
		// At 4.1 s the first batch has yielded 10 arrows and the second has taken another wood (3
		// → 1). By 8.1 s all 20 arrows are made and the process panel hides.
		Assert.Equal(("Making: 1/2", 10, 1), (UI.processText.text, Has(Items.ItemKey.BowArrow), Has(Items.ItemKey.Wood)));
		Run("wait 4");
		Assert.Equal(20, Has(Items.ItemKey.BowArrow));
		Assert.False(Shown(UI.processUI));

		Run("click bagButton", "click commonButton");
		Click(Recipes.torch.ui.gameObject);
		Run("click CraftOk", "wait 1");
		Click(UI.сancelButton.gameObject);
		Run("wait 2");
		Assert.False(Shown(UI.processUI));
		// The torch recipe took the last wood, and cancelling after 1 s neither makes the torch
		// nor returns the wood, so both counts are 0.
		Assert.Equal((0, 0), (Has(Items.ItemKey.Torch), Has(Items.ItemKey.Wood)));
	}

	[Fact]
	public void TakeAllEmptiesTheContainerIntoTheBag()
	{
		NewGame();
		Give(Items.ItemKey.Map, 1);
		// The chest is expected to be in view after a 180-degree turn. A 0.1 s wait comes before
		// the action button is clicked.
		Run("look 180 0", "wait 0.1", "click actionButton");
		Assert.Equal(Game.GameState.Bag, G.state);
		Assert.True(Shown(BagUI.containerUI) && !Shown(BagUI.commonUI) && !Shown(BagUI.bagUI));
		Assert.Equal("Chest", BagUI.containerNameLabel.text);
		Assert.Equal(1, BagUI.containerField.childCount);
		Run("click containerTakeAllButton");
		// The container held one Map (one child in its field), so Take All raises the count from 1
		// to 2 and returns to the game state.
		Assert.Equal(2, Has(Items.ItemKey.Map));
		Assert.Equal(Game.GameState.Game, G.state);
		GameObject chest = Find("Chest");
		// Once emptied, the chest loses its Container component and moves to layer 0. After
		// another 0.1 s, the action button and the object label are hidden.
		Assert.Null(chest.GetComponent<Container>());
		Assert.Equal(0, chest.layer);
		Run("wait 0.1");
		Assert.False(Shown(UI.actionButton) || Shown(UI.objectLabel.parentGO));
	}

	[Fact]
	public void TheBonfireGrillsMeat()
	{
		NewGame();
		Give(Items.ItemKey.Meat, 1);
		GoToClearing();
		Build(Items.ItemKey.Bonfire);
		Approach();
		Run("look 0 -30", "wait 0.1");
		Assert.Equal("BONFIRE", UI.objectLabel.text.text);
		Assert.True(Shown(UI.actionButton));
		Assert.Equal("Bonfire", UI.actionButtonSprite.sprite.name);
		Run("click actionButton");
		Assert.Equal(Game.GameState.Bag, G.state);
		Assert.True(Shown(BagUI.bonfireUI) && Shown(BagUI.bagUI) && !Shown(BagUI.commonUI));
		// The bonfire field holds exactly the one-grill and five-grill recipes, in that order.
		// Cast<Transform> works because Transform enumerates its children.
		Assert.Equal(new[] { Recipes.oneGrill.ui.rtform, Recipes.fiveGrill.ui.rtform }, BagUI.bonfireField.Cast<Transform>());
		Click(Recipes.oneGrill.ui.gameObject);
		Run("click CraftOk", "wait 1.2");
		// After 1.2 s the single meat has been turned into one grill.
		Assert.Equal((1, 0), (Has(Items.ItemKey.Grill), Has(Items.ItemKey.Meat)));
	}
}
