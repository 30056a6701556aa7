using UnityEngine;

namespace Survival
{
	/// <summary>
	/// Sits on the parent of the leaf's collider; the leaf turns on its hinge.
	/// </summary>
	public class Door : MonoBehaviour
	{
		public Transform leaf;
		public bool open;

		/// <summary>
		/// Opens the door away from the player's side, or closes it.
		/// </summary>
		public void UseDoor (Vector3 playerPosition)
		{
			open = !open;
			if (open) {
				float side = Vector3.Dot (transform.forward, playerPosition - transform.position);
				leaf.localRotation = Quaternion.Euler (0, side > 0 ? 90 : -90, 0);
			} else {
				leaf.localRotation = Quaternion.identity;
			}
		}
	}
}
