/*
 * Defines the crafting recipe catalog. Craft is a lazily created singleton whose constructor
 * builds each recipe as a CraftingItem, adds its ingredients and collects them in
 * craftingItemList. Each CraftingItem instantiates its own row prefab from Resources, and each
 * ingredient gets its own item icon parented into that row, so building the catalog also creates
 * UI objects. ResetUI later places a row inside a given parent, and CraftingIngredient pairs an
 * item key and per-craft amount with its icon.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Survival
{
    public class Craft 
    {
        /// <summary>
        /// Category of each recipe; Bonfire groups the two grill recipes.
        /// </summary>
        public enum CraftType
        {
            Common,
            Weapon,
            Buildings,
            Farming,
            Bonfire,
        }
        /// <summary>
        /// Backing field for Instance; null until the first read unless it is assigned through the
        /// setter.
        /// </summary>
        static Craft instance;
        /// <summary>
        /// The getter builds a Craft on first access, and that constructor loads and instantiates
        /// prefabs, so the first read creates UI objects; the setter can replace the instance, and
        /// assigning null makes the next read rebuild it.
        /// </summary>
        public static Craft Instance
        {
            set
            {
                instance = value;
            }
            get
            {
                if (instance == null)
                {
                    instance = new Craft();
                }
                return instance;
            }
        }
        
        public CraftingItem dagger;
        public CraftingItem hammer;
        public CraftingItem axe;
        public CraftingItem spear;
        public CraftingItem bow;
        public CraftingItem crossbow;
        public CraftingItem boomerang;
        public CraftingItem arrow;
        public CraftingItem bolt;
        public CraftingItem torch;
        public CraftingItem bonfire;
        public CraftingItem floor;
        public CraftingItem wall;
        public CraftingItem wallWindow;
        public CraftingItem wallDoor;
        public CraftingItem roof;
        public CraftingItem door;
        public CraftingItem pumpkinGarden;

        public CraftingItem oneGrill;
        public CraftingItem fiveGrill;

        public List<CraftingItem> craftingItemList;


        public Craft()
        {
            // Arguments are item key, category, items produced per craft, a time value and the
            // plural flag; the dagger yields one item from 1 wood and 1 stone.
            dagger = new CraftingItem(Items.ItemKey.Dagger, CraftType.Weapon, 1, 2f, false);
            dagger.AddIngredient(Items.ItemKey.Wood, 1);
            dagger.AddIngredient(Items.ItemKey.Stone, 1);
            hammer = new CraftingItem(Items.ItemKey.Hammer, CraftType.Weapon, 1, 6f,false);
            hammer.AddIngredient(Items.ItemKey.Wood, 1);
            hammer.AddIngredient(Items.ItemKey.Stone, 1);

            axe = new CraftingItem(Items.ItemKey.Axe, CraftType.Weapon, 1, 6f,false);
            axe.AddIngredient(Items.ItemKey.Wood, 1);
            axe.AddIngredient(Items.ItemKey.Stone, 1);

            spear = new CraftingItem(Items.ItemKey.Spear, CraftType.Weapon, 1, 8f,false);
            spear.AddIngredient(Items.ItemKey.Wood, 2);
            spear.AddIngredient(Items.ItemKey.Stone, 1);

            bow = new CraftingItem(Items.ItemKey.Bow, CraftType.Weapon, 1, 10f,false);
            bow.AddIngredient(Items.ItemKey.Wood, 4);

            crossbow = new CraftingItem(Items.ItemKey.Crossbow, CraftType.Weapon, 1, 10f,false);
            crossbow.AddIngredient(Items.ItemKey.Wood, 4);

            // The boomerang produces 5 per craft, so its row label shows 5, while single-output
            // recipes leave the label blank.
            boomerang = new CraftingItem(Items.ItemKey.Boomerang, CraftType.Weapon, 5, 4f,true);
            boomerang.AddIngredient(Items.ItemKey.Wood, 1);

            arrow = new CraftingItem(Items.ItemKey.BowArrow, CraftType.Weapon, 10, 4f, true);
            arrow.AddIngredient(Items.ItemKey.Wood, 1);

            bolt = new CraftingItem(Items.ItemKey.CrossbowBolt, CraftType.Weapon, 10, 4f, true);
            bolt.AddIngredient(Items.ItemKey.Wood, 1);

            torch = new CraftingItem(Items.ItemKey.Torch, CraftType.Common, 4, 2f,true);
            torch.AddIngredient(Items.ItemKey.Wood, 1);
            
            bonfire = new CraftingItem(Items.ItemKey.Bonfire, CraftType.Common, 1, 4f,true);
            bonfire.AddIngredient(Items.ItemKey.Wood, 2);
            bonfire.AddIngredient(Items.ItemKey.Stone, 1);

            floor = new CraftingItem(Items.ItemKey.Floor, CraftType.Buildings, 1, 6f,true);
            floor.AddIngredient(Items.ItemKey.Stone, 4);
            
            wall = new CraftingItem(Items.ItemKey.Wall, CraftType.Buildings, 1, 4f,true);
            wall.AddIngredient(Items.ItemKey.Wood, 3);
            
            wallWindow = new CraftingItem(Items.ItemKey.WallWindow, CraftType.Buildings, 1, 4f,true);
            wallWindow.AddIngredient(Items.ItemKey.Wood, 3);
            
            wallDoor = new CraftingItem(Items.ItemKey.WallDoor, CraftType.Buildings, 1, 4f,true);
            wallDoor.AddIngredient(Items.ItemKey.Wood, 2);
            
            roof = new CraftingItem(Items.ItemKey.Roof, CraftType.Buildings, 1, 4f,true);
            roof.AddIngredient(Items.ItemKey.Wood, 2);
            roof.AddIngredient(Items.ItemKey.Leaf, 6);
            
            door = new CraftingItem(Items.ItemKey.Door, CraftType.Buildings, 1, 4f,true);
            door.AddIngredient(Items.ItemKey.Wood, 2);

            pumpkinGarden = new CraftingItem(Items.ItemKey.PumpkinGarden, CraftType.Farming, 1, 4f, true);
            pumpkinGarden.AddIngredient(Items.ItemKey.Wood, 4);
            pumpkinGarden.AddIngredient(Items.ItemKey.Leaf, 4);

            // Both grill recipes share the Grill key and differ only in output, time and meat
            // cost: 1 meat gives 1 with time 1, and 5 meat gives 5 with time 3.
            oneGrill = new CraftingItem(Items.ItemKey.Grill, CraftType.Bonfire, 1, 1f, true);
            oneGrill.AddIngredient(Items.ItemKey.Meat, 1);

            fiveGrill = new CraftingItem(Items.ItemKey.Grill, CraftType.Bonfire, 5, 3f, true);
            fiveGrill.AddIngredient(Items.ItemKey.Meat, 5);

            // Entries are added in this order, and the two grill recipes stay separate entries
            // even though they share one key.
            craftingItemList = new List<CraftingItem>();

            craftingItemList.Add(dagger);
            craftingItemList.Add(hammer);
            craftingItemList.Add(axe);
            craftingItemList.Add(spear);
            craftingItemList.Add(bow);
            craftingItemList.Add(crossbow);
            craftingItemList.Add(boomerang);
            craftingItemList.Add(arrow);
            craftingItemList.Add(bolt);
            craftingItemList.Add(torch);
            craftingItemList.Add(bonfire);
            craftingItemList.Add(floor);
            craftingItemList.Add(wall);
            craftingItemList.Add(wallWindow);
            craftingItemList.Add(wallDoor);
            craftingItemList.Add(roof);
            craftingItemList.Add(door);
            craftingItemList.Add(pumpkinGarden);
            craftingItemList.Add(oneGrill);
            craftingItemList.Add(fiveGrill);
        }
    }

    /// <summary>
    /// One recipe: output key, category, amount produced per craft, time, plural flag, its
    /// ingredient list and the UI row built for it.
    /// </summary>
    public class CraftingItem
    {
        public Items.ItemKey key;
        public Craft.CraftType craftType;
        public List<CraftingIngredient> ingredients;
        /// <summary>
        /// Items produced by one craft; CraftingDialogBox multiplies it by its batch count for
        /// display.
        /// </summary>
        public int count;
        public float time;
        public bool plural;

        public CraftingItemUI ui;
        
        public CraftingItem(Items.ItemKey _key, Craft.CraftType _type, int _count, float _time, bool _plural)
        {
            key = _key;
            craftType = _type;
            count = _count;
            time = _time;
            ingredients = new List<CraftingIngredient>();
            plural = _plural;

            // Each recipe instance creates its own row GameObject and keeps the CraftingItemUI
            // component from it.
            GameObject uiGo = GameObject.Instantiate(Resources.Load<GameObject>("Inventory/CraftFieldRow"));
            ui = uiGo.GetComponent<CraftingItemUI>();
            ui.sprite.sprite = Items.SpriteOfItem(key);
            // A count of 1 shows no label, so the dagger's row is blank while the arrow's shows
            // 10.
            ui.countLabel.text = _count==1 ? string.Empty : _count.ToString();
        }

        /// <summary>
        /// Relies on the constructor having set ui, because the icon is parented under
        /// ui.ingrRTform; icons are stored in call order, which ResetUI uses for horizontal
        /// placement.
        /// </summary>
        public void AddIngredient(Items.ItemKey _key, int _count)
        {
            CraftingIngredient ingr = new CraftingIngredient();
            ingr.key = _key;
            ingr.count = _count;

            GameObject invItem = GameObject.Instantiate(Resources.Load<GameObject>("Inventory/InventoryItem"));
            ingr.ui = invItem.GetComponent<ItemUI>();
            ingr.ui.sprite.sprite = Items.SpriteOfItem(ingr.key);
            ingr.ui.countLabel.text = ingr.count==1 ? string.Empty : ingr.count.ToString();
            // Passing false keeps the icon's local layout values instead of preserving its world
            // position when it is reparented.
            ingr.ui.rtform.SetParent(ui.ingrRTform, false);
            ingredients.Add(ingr);
        }
        
        /// <summary>
        /// Moves the row into parent at vertical offset position and lays the ingredient icons left
        /// to right 70 apart at y -3, so the second icon sits at x 70.
        /// </summary>
        public void ResetUI(float position, RectTransform parent)
        {
            ui.rtform.SetParent(parent,false);
            ui.rtform.anchoredPosition = new Vector2(0,position);

            for (int i = 0; i < ingredients.Count; i++)
            {
                ingredients[i].ui.rtform.anchoredPosition = new Vector2(i*70,-3);
            }
        }
    }
    /// <summary>
    /// Amount of one item needed for a single craft, plus the icon that shows it; CraftingDialogBox
    /// builds its own copies with separate icons.
    /// </summary>
    public class CraftingIngredient
    {
        public Items.ItemKey key;
        public int count;

        public ItemUI ui;
    }
}
