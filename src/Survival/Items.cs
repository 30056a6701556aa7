/*
 * Defines the item category and item key enums and maps each key to a sprite that is loaded from
 * Resources by a fixed path. SpriteOfItem switches on the key to pick a path under Inventory/Pics
 * and hands that path to Resources.Load. The enum, this switch and the asset files on disk
 * therefore have to stay in step.
 */
using UnityEngine;

namespace Survival {
    public class Items {
        /// <summary>
        /// Category of an item; ItemsFactory passes Other for the map and Resource for wood, stone
        /// and leaf when it builds plain items.
        /// </summary>
        public enum ItemType {
            Other = 0,
            Food = 1,
            Weapon = 2,
            Resource = 3,
            Building = 4
        }
        /// <summary>
        /// Each key also needs a case in ItemsFactory.CreateItem and in SpriteOfItem, or it yields
        /// a null item and a null sprite.
        /// </summary>
        public enum ItemKey {
            /// <summary>
            /// Values are explicit, so each key keeps its integer even if members are reordered or
            /// inserted.
            /// </summary>
            Map = 0,
            Torch = 1,
            Meat = 2,
            Grill = 3,
            Pumpkin = 4,
            Dagger = 5,
            Hammer = 6,
            Axe = 7,
            Spear = 8,
            Bow = 9,
            Crossbow = 10,
            Boomerang = 11,
            BowArrow = 12,
            CrossbowBolt = 13,
            Wood = 14,
            Stone = 15,
            Leaf = 16,
            Bonfire = 17,
            Floor = 18,
            Wall = 19,
            WallWindow = 20,
            WallDoor = 21,
            Roof = 22,
            Door = 23,
            PumpkinGarden = 24
        }

        /// <summary>
        /// Picks a path with a switch on the key and loads a sprite on every call; all 25 keys have
        /// a case, though not in enum order (Torch comes after Pumpkin).
        /// </summary>
        public static Sprite SpriteOfItem(Items.ItemKey key) {
            // Stays empty only for a value cast from an integer outside the enum, since no case
            // matches it.
            string path = string.Empty;
            switch (key) {
            case Items.ItemKey.Map:
                    path = "Inventory/Pics/Map";
                    break;
                case Items.ItemKey.Meat:
                    path = "Inventory/Pics/Meat";
                    break;
                case Items.ItemKey.Grill:
                    path = "Inventory/Pics/Grill";
                    break;
                case Items.ItemKey.Pumpkin:
                    path = "Inventory/Pics/Pumpkin";
                    break;
                case Items.ItemKey.Torch:
                    path = "Inventory/Pics/Torch";
                    break;
                case Items.ItemKey.Dagger:
                    path = "Inventory/Pics/Dagger";
                    break;
                case Items.ItemKey.Hammer:
                    path = "Inventory/Pics/Hammer";
                    break;
                case Items.ItemKey.Axe:
                    path = "Inventory/Pics/Axe";
                    break;
                case Items.ItemKey.Spear:
                    path = "Inventory/Pics/Spear";
                    break;
                case Items.ItemKey.Bow:
                    path = "Inventory/Pics/Bow";
                    break;
                case Items.ItemKey.Crossbow:
                    path = "Inventory/Pics/Crossbow";
                    break;
                case Items.ItemKey.Boomerang:
                    path = "Inventory/Pics/Boomerang";
                    break;
                case Items.ItemKey.BowArrow:
                    // The asset name differs from the key here: BowArrow loads the file named
                    // Arrow, and CrossbowBolt below loads Bolt.
                    path = "Inventory/Pics/Arrow";
                    break;
                case Items.ItemKey.CrossbowBolt:
                    path = "Inventory/Pics/Bolt";
                    break;
                case Items.ItemKey.Wood:
                    path = "Inventory/Pics/Wood";
                    break;
                case Items.ItemKey.Stone:
                    path = "Inventory/Pics/Stone";
                    break;
                case Items.ItemKey.Leaf:
                    path = "Inventory/Pics/Leaf";
                    break;
                case Items.ItemKey.Bonfire:
                    path = "Inventory/Pics/Bonfire";
                    break;
                case Items.ItemKey.Floor:
                    path = "Inventory/Pics/Floor";
                    break;
                case Items.ItemKey.Wall:
                    path = "Inventory/Pics/Wall";
                    break;
                case Items.ItemKey.WallWindow:
                    path = "Inventory/Pics/WallWindow";
                    break;
                case Items.ItemKey.WallDoor:
                    path = "Inventory/Pics/WallDoor";
                    break;
                case Items.ItemKey.Roof:
                    path = "Inventory/Pics/Roof";
                    break;
                case Items.ItemKey.Door:
                    path = "Inventory/Pics/Door";
                    break;
                // PumpkinGarden has its own picture, separate from the one used by the Pumpkin
                // food item.
                case Items.ItemKey.PumpkinGarden:
                    path = "Inventory/Pics/PumpkinGarden";
                    break;
            }
            // Resources.Load resolves the path relative to a Resources folder, without a file
            // extension, and returns null when no sprite asset exists at that path.
            return Resources.Load<Sprite>(path);
        }
    }
}
