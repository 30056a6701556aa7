/*
 * Checks the player's body and controls: joystick movement and look, stat decay and recovery, the
 * red hit overlay, oxygen under water, harvesting trees and stones, the aim label with its action
 * button, and the rewarded-ad refills. Values are read straight from PlayerController.Instance and
 * the game UI after timed waits, so most checks use ranges that allow for frame timing.
 */
using System.Linq;
using Survival;
using UnityEngine;
using Xunit;

public class PlayerTests : Fresh
{
	static ObjectsLabel Label => UI.objectLabel;

	[Fact]
	public void JoystickMovesAndTheViewTurnsButNotWhileCrafting()
	{
		NewGame();
		// One second of forward input from z 30 must end between 33.5 and 34.5, about 4 m a
		// second, with x and y unchanged.
		Run("move 0 1", "wait 1", "move 0 0");
		Vector3 at = Player.transform.position;
		Assert.InRange(at.z, 33.5f, 34.5f);
		Assert.Equal((30f, 37f), (at.x, at.y));
		// The look pitch is inverted in the camera: a look of -20 gives a local x rotation of 20,
		// while the yaw goes to the body.
		Run("look 90 -20");
		Assert.Equal(90f, Player.transform.eulerAngles.y, 1);
		Assert.Equal(20f, Player.fps.cameraTransform.localRotation.eulerAngles.x, 1);
		Give(Items.ItemKey.Wood, 1);
		// While the torch is crafted the view is locked, so neither the move input nor the look
		// changes position or yaw.
		Run("click bagButton", "click commonButton");
		Click(Craft.Instance.torch.ui.gameObject);
		Run("click CraftOk", "move 0 1", "wait 0.5", "look 45 0");
		Assert.True(Player.fps.locked);
		Assert.Equal(at, Player.transform.position);
		Assert.Equal(90f, Player.transform.eulerAngles.y, 1);
		// Once crafting ends the lock lifts, and the forward input still set moves the player.
		Run("wait 2");
		Assert.False(Player.fps.locked);
		Assert.NotEqual(at, Player.transform.position);
	}

	[Fact]
	public void StatsFallRecoverAndShowUnderWater()
	{
		NewGame();
		// Three seconds take satiety from 100 into 98.9 to 99.4, and its bar shows satiety over
		// 100.
		Run("wait 3");
		Assert.InRange(Player.Satiety, 98.9f, 99.4f);
		Assert.Equal(Player.Satiety / 100, UI.satietyBar.fillAmount, 4);
		// A hit of 20 sets the health bar to 0.8 and the red overlay to alpha 1, which fades to
		// about half after 1 s and to 0 after 3 s.
		Player.GetHit(20);
		Assert.Equal(0.8f, UI.healthBar.fillAmount, 4);
		Assert.Equal(1f, UI.redRect.color.a);
		Run("wait 1");
		Assert.InRange(UI.redRect.color.a, 0.4f, 0.6f);
		Run("wait 2");
		Assert.Equal(0f, UI.redRect.color.a);
		// Over those three seconds health regrows from 80 into 80.8 to 82.
		Assert.InRange(Player.Health, 80.8f, 82f);
		Assert.False(Shown(UI.oxygenBarGO) || Shown(Level.Instance.underWaterEffect));

		// Eight seconds backwards and two of waiting take the player below y 35.2, with oxygen at
		// 16 to 18 of 20 and the oxygen bar and underwater effect shown.
		Run("move 0 -1", "wait 8", "move 0 0", "wait 2");
		Assert.True(Player.transform.position.y < 35.2f);
		Assert.InRange(Player.Oxygen, 16f, 18f);
		Assert.Equal(Player.Oxygen / 20, UI.oxygenBar.fillAmount, 4);
		Assert.True(Shown(UI.oxygenBarGO) && Shown(Level.Instance.underWaterEffect));
		// One second forward ends the effect; oxygen is back at 20 a second later and its bar
		// hides.
		Run("move 0 1", "wait 1", "move 0 0");
		Assert.False(Shown(Level.Instance.underWaterEffect));
		Run("wait 1");
		Assert.Equal(20f, Player.Oxygen);
		Assert.False(Shown(UI.oxygenBarGO));
	}

	[Fact]
	public void TreesGiveWoodAndLeavesAndStayGoneStonesGiveStone()
	{
		NewGame();
		Dress(Bag.AddIndividualItem(Items.ItemKey.Axe));
		// With the axe on the palm the label shows Palm with partial fill; the loop waits up to 20
		// s for Tree_0 to disappear.
		Run("click weaponButton", "down attackButton", "wait 1");
		Assert.True(Shown(Label.parentGO));
		Assert.Equal("Palm", Label.text.text);
		Assert.InRange(Label.foreGround.fillAmount, 0.05f, 0.3f);
		for (int i = 0; i < 40 && Find("Tree_0"); i++) Run("wait 0.5");
		Run("up attackButton");
		Assert.Null(Find("Tree_0"));
		Assert.Equal((3, 3), (Has(Items.ItemKey.Wood), Has(Items.ItemKey.Leaf)));

		Dress(Bag.AddIndividualItem(Items.ItemKey.Hammer));
		// The hammer on the stone gives 3 stone while Stone_0 stays in the scene.
		Run("look 90 -20", "down attackButton", "wait 2.5");
		Assert.Equal("Stone", Label.text.text);
		Assert.InRange(Label.foreGround.fillAmount, 0.1f, 0.5f);
		for (int i = 0; i < 40 && Has(Items.ItemKey.Stone) == 0; i++) Run("wait 0.5");
		Run("up attackButton");
		Assert.Equal(3, Has(Items.ItemKey.Stone));
		Assert.NotNull(Find("Stone_0"));

		// After a save and load Tree_0 is marked removed and not rebuilt, while Tree_1 is still
		// there.
		SaveIn(0);
		LoadFrom(0);
		Assert.True(LocationController.Instance.trees.Single(t => t.id == 0).removed);
		Assert.Null(Find("Tree_0"));
		Assert.NotNull(Find("Tree_1"));
	}

	[Fact]
	public void TheLabelAndActionButtonFollowTheAim()
	{
		NewGame();
		// Each look of -90 turns a quarter further: the palm with fill 0, the kangaroo with fill 1
		// and no action button, the chest with the hand action button, then down at the stone.
		Assert.Equal(("Palm", 0f), (Label.text.text, Label.foreGround.fillAmount));
		Assert.Equal(Label.treeBGSprite, Label.backGround.sprite);
		Run("look -90 0", "wait 0.1");
		Assert.Equal(("Kangaroo", 1f), (Label.text.text, Label.foreGround.fillAmount));
		Assert.False(Shown(UI.actionButton));
		Run("look -90 0", "wait 0.1");
		Assert.Equal("Chest", Label.text.text);
		Assert.True(Shown(UI.actionButton));
		Assert.Equal("Hand", UI.actionButtonSprite.sprite.name);
		Run("look -90 -20", "wait 0.1");
		Assert.Equal("Stone", Label.text.text);
		Assert.False(Shown(UI.actionButton));
		Run("look -90 20");
		GoToClearing();
		Assert.False(Shown(Label.parentGO));
		// A wall placed in the clearing and approached shows WALL and the destroy button instead
		// of the action button.
		Build(Items.ItemKey.Wall);
		Approach();
		Assert.True(Shown(Label.parentGO));
		Assert.Equal("WALL", Label.text.text);
		Assert.True(Shown(UI.destroingButton) && !Shown(UI.actionButton));
	}

	[Fact]
	public void RewardedAdsRefillHealthAndSatiety()
	{
		NewGame();
		// After a hit of 40 and 30 s, each button plays one rewarded video and refills its stat to
		// 100.
		Player.GetHit(40);
		Run("wait 30");
		Assert.True(Player.Health < 80 && Player.Satiety < 91);
		Run("click healthButton");
		Assert.Equal(100f, Player.Health);
		Run("click satietyButton");
		Assert.Equal(100f, Player.Satiety);
		Assert.Equal(2, Count("ad: rewardedVideo"));
	}
}
