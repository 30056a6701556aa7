/*
 * Turns an item key into a ready inventory item, choosing the item class and its fixed stats by
 * key. CreateItem switches on the key and builds a plain InventoryItem or a torch, food, weapon or
 * building item with hard-coded constructor numbers, then returns it. The count and plural flag
 * pass through untouched. A key with no case leaves the result null.
 */
namespace Survival {
    public class ItemsFactory {
        /// <summary>
        /// _count is not checked, so a zero or negative count reaches the item as given; every
        /// declared key has a case, so null comes back only for integers cast into ItemKey outside
        /// its range.
        /// </summary>
        public static InventoryItem CreateItem(Items.ItemKey _key, int _count, bool _plural) {
            InventoryItem item = null;
            switch (_key) {
                case Items.ItemKey.Map:
                    item = new InventoryItem(_key, Items.ItemType.Other, _count, _plural);
                    break;
                case Items.ItemKey.Torch:
                    // Unlike every other case, the torch constructor takes no key argument, only
                    // count, plural flag and two equal 120 values.
                    item = new InventoryItemTorch(_count, _plural, 120f, 120f);
                    break;
                case Items.ItemKey.Meat:
                    // Meat and Pumpkin get the same pair of numbers, 10 and 30; Grill below gets
                    // 25 and 60.
                    item = new InventoryItemFood(_key, _count, _plural, 10, 30);
                    break;
                case Items.ItemKey.Grill:
                    item = new InventoryItemFood(_key, _count, _plural, 25, 60);
                    break;
                case Items.ItemKey.Pumpkin:
                    item = new InventoryItemFood(_key, _count, _plural, 10, 30);
                    break;
                case Items.ItemKey.Dagger:
                    // After the plural flag come four ints, two floats and two bools; every weapon
                    // passes 0 as the fourth int and true then false for the bools.
                    item = new InventoryItemWeapon(_key, _count, _plural, 20, 10, 10, 0, 1.2f, 0.5f, true, false);
                    break;
                case Items.ItemKey.Hammer:
                    item = new InventoryItemWeapon(_key, _count, _plural, 100, 5, 200, 0, 1.8f, 2f, true, false);
                    break;
                case Items.ItemKey.Axe:
                    item = new InventoryItemWeapon(_key, _count, _plural, 60, 120, 10, 0, 1.8f, 0.8f, true, false);
                    break;
                case Items.ItemKey.Spear:
                    item = new InventoryItemWeapon(_key, _count, _plural, 150, 5, 5, 0, 3f, 1f, true, false);
                    break;
                case Items.ItemKey.Bow:
                    // Ranged weapons pass zero for the second and third ints and 0f for the first
                    // float; Bow and Crossbow differ only in the second float, 1.9 against 1.1.
                    item = new InventoryItemWeapon(_key, _count, _plural, 80, 0, 0, 0, 0f, 1.9f, true, false);
                    break;
                case Items.ItemKey.Crossbow:
                    item = new InventoryItemWeapon(_key, _count, _plural, 80, 0, 0, 0, 0f, 1.1f, true, false);
                    break;
                case Items.ItemKey.Boomerang:
                    item = new InventoryItemWeapon(_key, _count, _plural, 150, 0, 0, 0, 0f, 1.5f, true, false);
                    break;
                case Items.ItemKey.BowArrow:
                    // Arrows and bolts take identical values, with both floats at zero.
                    item = new InventoryItemWeapon(_key, _count, _plural, 10, 0, 0, 0, 0f, 0f, true, false);
                    break;
                case Items.ItemKey.CrossbowBolt:
                    item = new InventoryItemWeapon(_key, _count, _plural, 10, 0, 0, 0, 0f, 0f, true, false);
                    break;
                case Items.ItemKey.Wood:
                    // Wood, Stone and Leaf stay plain InventoryItem objects with the Resource
                    // type, as Map does with Other.
                    item = new InventoryItem(_key, Items.ItemType.Resource, _count, _plural);
                    break;
                case Items.ItemKey.Stone:
                    item = new InventoryItem(_key, Items.ItemType.Resource, _count, _plural);
                    break;
                case Items.ItemKey.Leaf:
                    item = new InventoryItem(_key, Items.ItemType.Resource, _count, _plural);
                    break;
                case Items.ItemKey.Bonfire:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.Bonfire);
                    break;
                case Items.ItemKey.Floor:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.Floor);
                    break;
                case Items.ItemKey.Wall:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.Wall);
                    break;
                case Items.ItemKey.WallWindow:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.WallWindow);
                    break;
                case Items.ItemKey.WallDoor:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.WallDoor);
                    break;
                case Items.ItemKey.Roof:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.Roof);
                    break;
                case Items.ItemKey.Door:
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.Door);
                    break;
                case Items.ItemKey.PumpkinGarden:
                    // PumpkinGarden is the one building key whose BuildingType name differs from
                    // the key: it maps to Pumpkin.
                    item = new InventoryItemBuilding(_key, _count, _plural, Buildings.BuildingType.Pumpkin);
                    break;
            }
            return item;
        }
    }
}
