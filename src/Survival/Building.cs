using UnityEngine;
using System.Collections.Generic;

namespace Survival
{
	/// <summary>
	/// Shows the chosen building in front of the player, places it and keeps the placed ones.
	/// </summary>
	public class Building : MonoBehaviour
	{
		public static Building Instance;

		public Buildings.BuildingType buildingType;
		public float distance = 3;
		public List<GameObject> buildings = new List<GameObject> ();

		// The preview stays on layer 0, so no probe or shot aims at it.
		private GameObject preview;
		private Buildings.BuildingType previewType;

		void Awake ()
		{
			Instance = this;
		}

		/// <summary>
		/// Called each fixed step while building: keeps the preview of buildingType in front of
		/// the player, turned as the player is.
		/// </summary>
		public void UpdateBuilding ()
		{
			Transform player = PlayerController.Instance.transform;
			Vector3 forward = player.forward;
			forward.y = 0;
			// The player stands height above the ground, and the building on it.
			Vector3 position = player.position + forward * distance - Vector3.up * PlayerController.Instance.fps.height;
			Quaternion rotation = Quaternion.Euler (0, player.eulerAngles.y, 0);
			if (preview == null || previewType != buildingType) {
				Cancel ();
				preview = Instantiate (Resources.Load<GameObject> ("Buildings/" + buildingType), position, rotation);
				previewType = buildingType;
			}
			preview.transform.position = position;
			preview.transform.rotation = rotation;
		}

		/// <summary>
		/// Places the previewed building and uses one of its item; building stops when none is
		/// left.
		/// </summary>
		public void OK ()
		{
			if (preview == null)
				return;
			Inventory inventory = PlayerController.Instance.inventory;
			InventoryItemBuilding item = null;
			foreach (InventoryItem _item in inventory.items) {
				InventoryItemBuilding b = _item as InventoryItemBuilding;
				if (b != null && b.plural && b.buildingType == previewType) {
					item = b;
					break;
				}
			}
			Place (previewType, preview.transform.position, preview.transform.rotation);
			if (inventory.SetPluralItemCount (item.key, inventory.GetPluralItemCount (item.key) - 1))
				PlayerController.Instance.CancelBuilding ();
		}

		/// <summary>
		/// Puts a building into the world on the buildings layer and keeps it in the list.
		/// </summary>
		public GameObject Place (Buildings.BuildingType type, Vector3 position, Quaternion rotation)
		{
			GameObject go = Instantiate (Resources.Load<GameObject> ("Buildings/" + type), position, rotation);
			go.name = type.ToString ();
			foreach (Collider collider in go.GetComponentsInChildren<Collider> ())
				collider.gameObject.layer = PlayerController.Instance.buildingsLayer;
			buildings.Add (go);
			return go;
		}

		public void Cancel ()
		{
			if (preview != null)
				Destroy (preview);
			preview = null;
		}

		/// <summary>
		/// go is the collider object that was aimed at, the placed building or a child of it.
		/// </summary>
		public void DestroyBuilding (GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent) {
				if (buildings.Remove (t.gameObject)) {
					Destroy (t.gameObject);
					return;
				}
			}
		}
	}
}
