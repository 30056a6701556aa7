using UnityEngine;

namespace Survival
{
	/// <summary>
	/// Burns the held torch down during play and puts it out at the end.
	/// </summary>
	public class Torch : MonoBehaviour
	{
		public InventoryItemTorch torchItem;

		void Update ()
		{
			if (Game.Instance.state != Game.GameState.Game || torchItem == null)
				return;
			torchItem.torchTime -= Time.deltaTime;
			if (torchItem.torchTime <= 0) {
				InventoryItemTorch item = torchItem;
				// Clears torchItem and hides the torch.
				PlayerController.Instance.weapons.RemoveLeftWeapon ();
				PlayerController.Instance.inventory.DropItem (item);
			}
		}

		/// <summary>
		/// The share of the held torch left, 0 without one.
		/// </summary>
		public float TimeValue ()
		{
			if (torchItem == null)
				return 0;
			return Mathf.Clamp01 (torchItem.torchTime / torchItem.torchMaxTime);
		}
	}
}
