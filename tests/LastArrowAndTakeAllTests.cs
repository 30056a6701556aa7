/*
 * Checks two edge cases of repeated actions: the last arrow of a stack still fires, and take-all
 * still works once after a container has been opened three times. Both tests drive the game only
 * through typed commands after NewGame.
 */
using System.Collections.Generic;
using Survival;
using UnityEngine;
using Xunit;

public class LastArrowAndTakeAllTests : Fresh
{
	[Fact]
	public void AStackOfThreeArrowsFiresThreeTimesBeforeTheCountShowsZero()
	{
		NewGame();
		Give(Items.ItemKey.BowArrow, 3);
		Dress(Bag.AddIndividualItem(Items.ItemKey.Bow));
		Dress(Item(Items.ItemKey.BowArrow));
		// The count on the attack button is sampled every 0.02 s for 8 s, 400 steps, keeping only
		// changes, so the list must read exactly 3, 2, 1, 0 with three attack sounds.
		Run("click weaponButton", "wait 0.6", "down attackButton");
		List<string> shown = new List<string> { UI.attackButtonCountText.text };
		for (int i = 0; i < 400; i++)
		{
			Run("wait 0.02");
			if (UI.attackButtonCountText.text != shown[^1]) shown.Add(UI.attackButtonCountText.text);
		}
		Run("up attackButton");
		Assert.Equal(new[] { "3", "2", "1", "0" }, shown);
		Assert.Equal(3, Count("sound: attack"));
		Assert.Equal(0, Has(Items.ItemKey.BowArrow));
	}

	[Fact]
	public void TakeAllRunsOnceAfterThreeOpenings()
	{
		NewGame();
		Run("look 180 0", "wait 0.1", "click actionButton", "click CloseBag", "click actionButton", "click CloseBag", "click actionButton");
		int closings = Count("sound: inventory");
		// Opening the chest three times must leave no item UI copy detached at the top level.
		Assert.DoesNotContain(Engine.Objects, o => o.name == "InventoryItem(Clone)" && o.transform.parent == null);
		Run("click containerTakeAllButton");
		// Take-all adds exactly one inventory sound, gives the map and returns the game to play.
		Assert.Equal(closings + 1, Count("sound: inventory"));
		Assert.Equal(1, Has(Items.ItemKey.Map));
		Assert.Equal(Game.GameState.Game, Game.Instance.state);
	}
}
