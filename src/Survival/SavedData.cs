/*
 * Writes the player's position, yaw, health, satiety, oxygen, inventory, cut trees and placed
 * buildings into one SaveData object, stores it as JSON under the PlayerPrefs key "Save" plus the
 * slot, and reads it back. Load restores the stats, then the inventory, marks the saved trees
 * removed and places each saved building again through Building.Place, restoring its bonfire,
 * garden or door state. Bonfire and Garden timers share the single timer field of BuildingData.
 * Save walks the same objects in the same order and also records the caller's date under
 * "SavingTime" plus the slot.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

namespace Survival
{
	/// <summary>
	/// Saves a game into a slot of PlayerPrefs ("Save" + slot, as JSON) and loads it back.
	/// </summary>
	public static class SavedData
	{
		/// <summary>
		/// True when the player holds the Map item.
		/// </summary>
		public static bool mapUsed;

		public class SaveData
		{
			public float[] position;
			public float yaw;
			public float health;
			public float satiety;
			public float oxygen;
			public List<ItemData> items = new List<ItemData> ();
			public List<int> cutTrees = new List<int> ();
			public List<BuildingData> buildings = new List<BuildingData> ();
		}

		public class ItemData
		{
			public Items.ItemKey key;
			public int count;
			public bool plural;
			public float torchTime;
		}

		public class BuildingData
		{
			public Buildings.BuildingType type;
			public float[] position;
			public float[] rotation;
			public float timer;
			public bool open;
			public float doorAngle;
		}

		/// <summary>
		/// IncludeFields is needed because the three data classes keep everything in public fields,
		/// which System.Text.Json skips by default; without it each save would serialize to an
		/// empty object.
		/// </summary>
		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		/// <summary>
		/// Slot -1 (or a slot with nothing saved) starts a new game.
		/// </summary>
		public static void Load (int slot, LocationController location, PlayerController player, Level level, Building building)
		{
			mapUsed = false;
			// A negative slot or a missing key leaves the scene's position, inventory and
			// buildings as they are and only sets the starting stats: full health, satiety 100 and
			// oxygen 20.
			if (slot < 0 || !PlayerPrefs.HasKey ("Save" + slot)) {
				player.Health = player.maxHealth;
				player.Satiety = 100;
				player.Oxygen = 20;
				return;
			}
			SaveData data = JsonSerializer.Deserialize<SaveData> (PlayerPrefs.GetString ("Save" + slot, string.Empty), options);

			player.transform.position = ToVector (data.position);
			player.transform.rotation = Quaternion.Euler (0, data.yaw, 0);
			player.Health = data.health;
			player.Satiety = data.satiety;
			player.Oxygen = data.oxygen;

			foreach (ItemData itemData in data.items) {
				InventoryItem item = null;
				// Plural items come back by setting one count per key; an individual entry is
				// added once, so its saved count is not used.
				if (itemData.plural) {
					player.inventory.SetPluralItemCount (itemData.key, itemData.count);
				} else {
					item = player.inventory.AddIndividualItem (itemData.key);
				}
				// item stays null for plural entries, so only an individual torch gets its
				// remaining burn time back.
				InventoryItemTorch torch = item as InventoryItemTorch;
				if (torch != null)
					torch.torchTime = itemData.torchTime;
			}

			// Trees are marked before the world's first refresh, so they never appear.
			foreach (TreePRMS tree in location.trees) {
				if (data.cutTrees.Contains (tree.id))
					tree.removed = true;
			}

			foreach (BuildingData buildingData in data.buildings) {
				// rotation holds Euler angles in degrees taken from eulerAngles in Save, so
				// Quaternion.Euler rebuilds the same orientation.
				GameObject go = building.Place (buildingData.type, ToVector (buildingData.position), Quaternion.Euler (buildingData.rotation [0], buildingData.rotation [1], buildingData.rotation [2]));
				Bonfire bonfire = go.GetComponent<Bonfire> ();
				if (bonfire != null)
					bonfire.timer = buildingData.timer;
				Garden garden = go.GetComponent<Garden> ();
				if (garden != null)
					garden.timer = buildingData.timer;
				Door door = go.GetComponent<Door> ();
				// A closed door keeps the leaf rotation its prefab gives it; only an open door
				// gets the saved angle.
				if (door != null && buildingData.open) {
					door.open = true;
					door.leaf.localRotation = Quaternion.Euler (0, buildingData.doorAngle, 0);
				}
			}
		}

		public static void Save (int slot, string date, LocationController location, PlayerController player, Level level, Building building)
		{
			SaveData data = new SaveData ();
			data.position = ToArray (player.transform.position);
			data.yaw = player.transform.eulerAngles.y;
			data.health = player.Health;
			data.satiety = player.Satiety;
			data.oxygen = player.Oxygen;

			foreach (InventoryItem item in player.inventory.items) {
				ItemData itemData = new ItemData { key = item.key, count = item.Count, plural = item.plural };
				InventoryItemTorch torch = item as InventoryItemTorch;
				if (torch != null)
					itemData.torchTime = torch.torchTime;
				data.items.Add (itemData);
			}

			foreach (TreePRMS tree in location.trees) {
				if (tree.removed)
					data.cutTrees.Add (tree.id);
			}

			foreach (GameObject go in building.buildings) {
				// Building.Place names each building after its type.
				BuildingData buildingData = new BuildingData ();
				// Enum.Parse throws ArgumentException when the object's name is not exactly a
				// BuildingType member name, and then nothing is written for this save.
				buildingData.type = (Buildings.BuildingType)System.Enum.Parse (typeof (Buildings.BuildingType), go.name);
				buildingData.position = ToArray (go.transform.position);
				buildingData.rotation = ToArray (go.transform.eulerAngles);
				Bonfire bonfire = go.GetComponent<Bonfire> ();
				if (bonfire != null)
					buildingData.timer = bonfire.timer;
				Garden garden = go.GetComponent<Garden> ();
				if (garden != null)
					buildingData.timer = garden.timer;
				Door door = go.GetComponent<Door> ();
				if (door != null) {
					buildingData.open = door.open;
					// The leaf angle is stored for closed doors too, but Load applies it only when
					// open is true.
					buildingData.doorAngle = door.leaf.localRotation.eulerAngles.y;
				}
				data.buildings.Add (buildingData);
			}

			PlayerPrefs.SetString ("Save" + slot, JsonSerializer.Serialize (data, options));
			// Load never reads this key; it only records the caller's date for the slot.
			PlayerPrefs.SetString ("SavingTime" + slot, date);
		}

		private static float[] ToArray (Vector3 v)
		{
			return new float[] { v.x, v.y, v.z };
		}

		private static Vector3 ToVector (float[] a)
		{
			// Expects at least three elements, as ToArray writes for every saved position.
			return new Vector3 (a [0], a [1], a [2]);
		}
	}
}
