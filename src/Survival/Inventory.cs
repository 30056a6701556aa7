/*
 * Keeps the player's bag as a list of InventoryItem objects, each with its own UI tile, and drives
 * the inventory screen around that list. Stacked items are found by key, and their counts change
 * through GetPluralItemCount and SetPluralItemCount, which crafting checks, eating and taking from
 * a container all use. After any change to the list or to what is dressed, ResetItemsUI sorts and
 * lays out the tiles and ResetLeftSide redraws the left panel for the current Mode and tab.
 * Selection is shared state in selectedItem: SelectItem and SelectDressedItem set it, UnselectItem
 * clears it and hides every action menu, and the button handlers act on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

using Boomlagoon.JSON;

namespace Survival {
    /// <summary>
    /// Reads all its UI through Game.Instance.inventoryUI. The item list is created in Awake and
    /// buttons are wired in Start, so Start needs Craft.Instance and the inventory UI to exist
    /// already.
    /// </summary>
    public class Inventory : MonoBehaviour {
        [HideInInspector]
        private InventoryMode mode;
        /// <summary>
        /// Chooses which right-hand panel is shown. Assign it through Mode so the panels switch
        /// with it; ResetLeftSide also branches on it.
        /// </summary>
        public enum InventoryMode { Bag, Contairer, Bonfire };

        /// <summary>
        /// Created in Awake. It holds both stacks and single items, including items dressed in a
        /// hand or arrow slot; ResetItemsUI tells these apart by comparing them with the weapon
        /// slots.
        /// </summary>
        public List<InventoryItem> items;
        /// <summary>
        /// Null when nothing is selected. Every action handler checks it first, except the three
        /// undress handlers.
        /// </summary>
        public InventoryItem selectedItem;

        /// <summary>
        /// Set by ShowContainer and read later by ResetLeftSide and OnTakeAllInContainer, so
        /// container mode has to be entered through ShowContainer.
        /// </summary>
        private Container container;
        /// <summary>
        /// When true, taking all items also destroys the Container component.
        /// </summary>
        private bool destroyContainer;

        public InventoryMode Mode {
            get {
                return mode;
            }
            // For any mode, exactly one of the common, container and bonfire panels is active. The
            // bag list stays visible in Bag and Bonfire modes and is hidden in container mode.
            set {
                mode = value;
                Game.Instance.inventoryUI.commonUI.SetActive (mode == InventoryMode.Bag);
                Game.Instance.inventoryUI.containerUI.SetActive (mode == InventoryMode.Contairer);
                Game.Instance.inventoryUI.bonfireUI.SetActive (mode == InventoryMode.Bonfire);
                Game.Instance.inventoryUI.bagUI.SetActive (mode != InventoryMode.Contairer);
            }
        }

        void Awake(){
            items = new List<InventoryItem>();
        }

    // Use this for initialization
        void Start () {
            // AddListener appends rather than replaces, so these handlers are registered once,
            // here in Start.
            Game.Instance.inventoryUI.playerButton.onClick.AddListener (delegate {
                SelectLeftSideList(InventoryUI.BagMode.Player);
            });
            Game.Instance.inventoryUI.commonButton.onClick.AddListener (delegate {
                SelectLeftSideList(InventoryUI.BagMode.Common);
            });
            Game.Instance.inventoryUI.weaponButton.onClick.AddListener (delegate {
                SelectLeftSideList(InventoryUI.BagMode.Weapon);
            });
            Game.Instance.inventoryUI.buildingsButton.onClick.AddListener (delegate {
                SelectLeftSideList(InventoryUI.BagMode.Buildings);
            });
            Game.Instance.inventoryUI.farmingButton.onClick.AddListener (delegate {
                SelectLeftSideList(InventoryUI.BagMode.Farming);
            });
            Game.Instance.inventoryUI.dropButton.onClick.AddListener (OnDropButton);
            Game.Instance.inventoryUI.eatingButton.onClick.AddListener (OnEatingButton);
            Game.Instance.inventoryUI.buildButton.onClick.AddListener (OnBuildingButton);
            Game.Instance.inventoryUI.dressButton.onClick.AddListener (OnDressButton);
            Game.Instance.inventoryUI.undressRightHandButton.onClick.AddListener (OnUndressRightHandButton);
            Game.Instance.inventoryUI.undressLeftHandButton.onClick.AddListener (OnUndressLeftHandButton);
            Game.Instance.inventoryUI.undressArrowsButton.onClick.AddListener (OnUndressArrowsButton);
            // Each crafting tab keeps its own row counter, and each item is placed 80 units below
            // the previous one in its field. For example, the third Weapon item, with
            // weaponLineCount 2, goes to -160.
            int commonLineCount = 0;
            int weaponLineCount = 0;
            int buildingsLineCount = 0;
            int farmingLineCount = 0;
            int bonfireLineCount = 0;
            foreach (CraftingItem _craftingItem  in Craft.Instance.craftingItemList) {
                switch (_craftingItem.craftType) {
                    case Craft.CraftType.Common:
                        _craftingItem.ResetUI (-commonLineCount * 80, Game.Instance.inventoryUI.craftFieldCommon);
                        commonLineCount++;
                        break;
                    case Craft.CraftType.Weapon:
                        _craftingItem.ResetUI (-weaponLineCount * 80, Game.Instance.inventoryUI.craftFieldWeapon);
                        weaponLineCount++;
                        break;
                    case Craft.CraftType.Buildings:
                        _craftingItem.ResetUI (-buildingsLineCount * 80, Game.Instance.inventoryUI.craftFieldBuildings);
                        buildingsLineCount++;
                        break;
                    case Craft.CraftType.Farming:
                        _craftingItem.ResetUI (-farmingLineCount * 80, Game.Instance.inventoryUI.craftFieldFarming);
                        farmingLineCount++;
                        break;
                    case Craft.CraftType.Bonfire:
                        _craftingItem.ResetUI (-bonfireLineCount * 80, Game.Instance.inventoryUI.bonfireField);
                        bonfireLineCount++;
                        break;
                }
                // A separate local for each iteration makes sure each making button's delegate
                // keeps its own crafting item.
                CraftingItem crItem = _craftingItem;
                _craftingItem.ui.makingButton.onClick.AddListener (delegate {
                    OnCraftingItemButton (crItem);
                });
            }
            // Each field's height is set from its row count, so five Common items give a height of
            // 400.
            Game.Instance.inventoryUI.craftFieldCommon.sizeDelta = new Vector2(0, commonLineCount * 80);
            Game.Instance.inventoryUI.craftFieldWeapon.sizeDelta = new Vector2(0, weaponLineCount * 80);
            Game.Instance.inventoryUI.craftFieldBuildings.sizeDelta = new Vector2(0, buildingsLineCount * 80);
            Game.Instance.inventoryUI.craftFieldFarming.sizeDelta = new Vector2(0, farmingLineCount * 80);
            Game.Instance.inventoryUI.bonfireField.sizeDelta = new Vector2(0, bonfireLineCount * 80);
        }

        /// <summary>
        /// Возвращает количество предметов не считая разницы в предъистории
        /// </summary>
        /// <returns>The plural item count.</returns>
        /// <param name="key">Key.</param>
        public int GetPluralItemCount(Items.ItemKey key){
            // Only the first plural entry with the key counts, and single items with the same key
            // are ignored. A missing key gives 0, so callers can add to the result directly.
            int plural = 0;
            foreach (InventoryItem _Item in items){
                if (_Item.key == key && _Item.plural){
                    plural = _Item.Count;
                    break;
                }
            }
            return plural;
        }

        /// <summary>
        /// Устанавливает количество множественных предметов в инвентаре
        /// </summary>
        /// <returns><c>true</c>, если объект удалён, <c>false</c> иначе.</returns>
        ///<param name="key">Key.</param>
        ///<param name="count">Count.</param>
        public bool SetPluralItemCount(Items.ItemKey key, int count){
            // Returns true only when the stack was removed, which tells callers that the selected
            // tile no longer exists.
            bool find = false;
            InventoryItem findItem = null;

            bool fClear = false;

            foreach (InventoryItem _Item in items){
                if (_Item.key == key && _Item.plural){
                    find = true;
                    findItem = _Item;
                    break;
                }
            }
            if (find){
                // A count of zero or below removes the whole stack and its tile instead of storing
                // that count. For example, eating the last of a stack sets 1 minus 1 and ends up
                // here.
                if (count > 0){
                    findItem.Count = count;
                } else {
                    DropItem (findItem);
                    fClear = true;
                }
            } else {
                // With no existing stack and a count of zero or below, nothing happens and the
                // method returns false. A new stack's tile is not placed here; ResetItemsUI
                // parents and positions it.
                if (count > 0){
                    findItem = ItemsFactory.CreateItem(key, count, true);
                    items.Add (findItem);
                    // The map button shows as soon as the map comes into the bag, when loaded too.
                    if (key == Items.ItemKey.Map)
                        Game.Instance.gameUI.mapButton.gameObject.SetActive (SavedData.mapUsed = true);
                }
            }
            return fClear;
        }

        /// <summary>
        /// Each call adds a separate entry with count 1, so two calls with the same key give two
        /// tiles. GetPluralItemCount does not see these entries.
        /// </summary>
        public InventoryItem AddIndividualItem(Items.ItemKey key){
            InventoryItem item = ItemsFactory.CreateItem (key, 1, false);
            items.Add (item);
            return item;
        }

        public void DropItem(InventoryItem _item){
            // Removing the item from the list and destroying its tile happen together, so no tile
            // is left behind for an item that is gone.
            items.Remove (_item);
            Destroy (_item.ui.rtform.gameObject);
        }

        public void DropSelectedItem(){
            if (selectedItem == null) return;
            // The item is copied before UnselectItem nulls selectedItem. Unselecting comes before
            // DropItem so the tile is recoloured while it still exists.
            InventoryItem _item = selectedItem;

            UnselectItem ();

            DropItem (_item);
            ResetItemsUI ();
            ResetLeftSide ();
        }

        public void OnDropButton(){
            if (selectedItem != null){
                // Nothing is dropped until the dialog's OK runs DropSelectedItem, which reads
                // selectedItem again at that moment.
                Game.Instance.inventoryUI.dialogBox.message.text = "Do you want to remove it?";
                Game.Instance.inventoryUI.dialogBox.onOkButton = DropSelectedItem;
                Game.Instance.inventoryUI.dialogBox.gameObject.SetActive (true);
            }
        }

        public void OnEatingButton(){
            if (selectedItem != null){
                // The selection must be an InventoryItemFood, because this direct cast throws
                // otherwise.
                InventoryItemFood food = (InventoryItemFood)selectedItem;
                PlayerController.Instance.Satiety += food.satietyValue;
                PlayerController.Instance.Health += food.hpValue;
                // Example: a stack of 3 becomes 2 and stays selected. A stack of 1 becomes 0, so
                // SetPluralItemCount drops it and returns true.
                bool fRemove = SetPluralItemCount (selectedItem.key, GetPluralItemCount(selectedItem.key) - 1);
                if (Game.Instance.inventoryUI.bagMode != InventoryUI.BagMode.Player) {
                    SelectLeftSideList (InventoryUI.BagMode.Player);
                }
                ResetLeftSide ();

                // selectedItem is nulled before UnselectItem so that UnselectItem does not
                // recolour the tile DropItem just destroyed. The menus are still hidden.
                if (fRemove){
                    selectedItem = null;
                    UnselectItem ();

                    ResetItemsUI ();
                }
            }
        }

        public void OnBuildingButton(){
            if (selectedItem != null){
                // The weapon is put away before building starts, then the bag is closed.
                PlayerController.Instance.TakeInWeapon ();
                InventoryItemBuilding building = (InventoryItemBuilding) selectedItem;
                PlayerController.Instance.StartBuilding (building);
                Game.Instance.OnCloseBagButton ();
            }
        }

        public void OnDressButton(){
            if (selectedItem != null){
                // ResetItemsUI then places the item in whichever slot field the weapons component
                // now reports for it. The Player tab is shown so that those slots are visible.
                PlayerController.Instance.weapons.DressItem (selectedItem);
                UnselectItem ();

                ResetItemsUI ();
                if (Game.Instance.inventoryUI.bagMode != InventoryUI.BagMode.Player) {
                    SelectLeftSideList (InventoryUI.BagMode.Player);
                }
                ResetLeftSide ();
            }
        }

        public void OnUndressRightHandButton(){
            // There is no selectedItem check here because these handlers act on the weapon slots.
            // On relayout, the item returns to the loose grid only if no slot still reports it.
            PlayerController.Instance.weapons.RemoveRightWeapon ();
            UnselectItem ();
            ResetLeftSide ();
            ResetItemsUI ();
        }

        public void OnUndressLeftHandButton(){
            PlayerController.Instance.weapons.RemoveLeftWeapon ();
            UnselectItem ();
            ResetLeftSide ();
            ResetItemsUI ();
        }

        public void OnUndressArrowsButton(){
            PlayerController.Instance.weapons.RemoveArrowsWeapon ();
            UnselectItem ();
            ResetLeftSide ();
            ResetItemsUI ();
        }

        public void OnCraftingItemButton (CraftingItem craftingItem){
            // Passes this inventory to the crafting dialog. CraftItem is the public method that
            // takes a crafting item and a count.
            Game.Instance.inventoryUI.craftingDialogBox.OpenDialog (this, craftingItem);
        }

        public void CraftItem (CraftingItem craftingItem, int _count){
            // Follows the same order as building: put the weapon away, hand crafting to
            // PlayerController, then close the bag.
            PlayerController.Instance.TakeInWeapon ();
            PlayerController.Instance.CraftItem (craftingItem, _count);
            Game.Instance.OnCloseBagButton ();
        }

        private void SelectLeftSideList(InventoryUI.BagMode _mode) {
            // ResetLeftSide reads the stored bagMode, so it is set before that call. Only one of
            // the five tab parents stays active.
            Game.Instance.inventoryUI.bagMode = _mode;
            Game.Instance.inventoryUI.playerField.parent.gameObject.SetActive (_mode == InventoryUI.BagMode.Player);
            Game.Instance.inventoryUI.craftFieldCommon.parent.gameObject.SetActive (_mode == InventoryUI.BagMode.Common);
            Game.Instance.inventoryUI.craftFieldWeapon.parent.gameObject.SetActive (_mode == InventoryUI.BagMode.Weapon);
            Game.Instance.inventoryUI.craftFieldBuildings.parent.gameObject.SetActive (_mode == InventoryUI.BagMode.Buildings);
            Game.Instance.inventoryUI.craftFieldFarming.parent.gameObject.SetActive (_mode == InventoryUI.BagMode.Farming);
            ResetLeftSide ();
        }

        public bool Check (CraftingItem _craftingItem){
            // The loop does not stop at the first shortfall, so every ingredient row gets
            // coloured. For example, needing 3 of a key while holding 2 turns that row red and
            // returns false, even if every other row is green.
            bool fCanMake = true;
            foreach (CraftingIngredient ingd in _craftingItem.ingredients) {
                bool enough = GetPluralItemCount (ingd.key) >= ingd.count;
                ingd.ui.countLabel.color = enough ? new Color (0, 1, 0) : new Color (1, 0, 0);
                ingd.ui.background.color = enough ? new Color (0, 0.3f, 0, 1) : new Color (0.3f, 0, 0);
                if (!enough){
                    fCanMake = false;
                }
            }
            return fCanMake;
        }

        public void SelectItem(InventoryItem _item){

            // Unselecting first removes the old tile's highlight and hides all menus, so only the
            // menus for the new item's type appear below.
            UnselectItem ();

            selectedItem = _item;
            // The highlight uses the same alpha of 200/255 as the plain background that
            // UnselectItem restores.
            selectedItem.ui.background.color = new Color (0, 0.5f, 0, 200.0f / 255.0f);
            Game.Instance.inventoryUI.selectedItemImage.sprite = selectedItem.ui.sprite.sprite;
            Game.Instance.inventoryUI.selectedItemImage.gameObject.SetActive (true);
            Game.Instance.inventoryUI.dropButton.gameObject.SetActive (true);

            if (selectedItem.type == Items.ItemType.Food){
                Game.Instance.inventoryUI.foodMenu.SetActive (true);
                Game.Instance.inventoryUI.foodHPValue.text = ((InventoryItemFood)selectedItem).hpValue.ToString();
                Game.Instance.inventoryUI.foodSatietyValue.text = ((InventoryItemFood)selectedItem).satietyValue.ToString();
            }

            if (selectedItem.type == Items.ItemType.Building){
                Game.Instance.inventoryUI.buildingsMenu.SetActive (true);
            }

            if (selectedItem.type == Items.ItemType.Weapon){
                Game.Instance.inventoryUI.weaponsMenu.SetActive (true);

                InventoryItemWeapon item = (InventoryItemWeapon)selectedItem;
                Game.Instance.inventoryUI.damaguUI.SetActive (item.attack);
                Game.Instance.inventoryUI.damageValue.text = item.damage.ToString();

                Game.Instance.inventoryUI.defendUI.SetActive (item.defend);
                Game.Instance.inventoryUI.defendValue.text = item.armour.ToString();
            }

            // A torch is not of weapon type but still gets the weapons menu. Its damage and
            // defence rows are hidden because InventoryItemTorch has neither value.
            if (selectedItem.type == Items.ItemType.Other && selectedItem.key == Items.ItemKey.Torch){
                Game.Instance.inventoryUI.weaponsMenu.SetActive (true);

                Game.Instance.inventoryUI.damaguUI.SetActive (false);

                Game.Instance.inventoryUI.defendUI.SetActive (false);
            }
        }

        public void UnselectItem(){
            // With no selection, only the panel hiding below runs.
            if (selectedItem != null){
                selectedItem.ui.background.color = new Color (0, 0, 0, 200.0f / 255.0f);
                selectedItem = null;
            }

            Game.Instance.inventoryUI.selectedItemImage.gameObject.SetActive (false);
            Game.Instance.inventoryUI.dropButton.gameObject.SetActive (false);

            Game.Instance.inventoryUI.foodMenu.SetActive (false);
            Game.Instance.inventoryUI.buildingsMenu.SetActive (false);
            Game.Instance.inventoryUI.weaponsMenu.SetActive (false);
            Game.Instance.inventoryUI.undressRightHandButton.gameObject.SetActive (false);
            Game.Instance.inventoryUI.undressLeftHandButton.gameObject.SetActive (false);
            Game.Instance.inventoryUI.undressArrowsButton.gameObject.SetActive (false);
        }

        public void SelectDressedItem(InventoryItem _item){
            // Only an item sitting in a slot is selected here, and any other item is ignored. The
            // matching undress button is shown, while UnselectItem has already hidden the selected
            // image, the drop button and the type menus.
            bool fRightHand = _item == PlayerController.Instance.weapons.rightItem;
            bool fLeftHand = _item == PlayerController.Instance.weapons.leftItem;
            bool fArrowsItem = _item == PlayerController.Instance.weapons.arrowsItem;
            if (fRightHand || fLeftHand || fArrowsItem){
                UnselectItem ();
                Game.Instance.inventoryUI.undressRightHandButton.gameObject.SetActive (fRightHand);
                Game.Instance.inventoryUI.undressLeftHandButton.gameObject.SetActive (fLeftHand);
                Game.Instance.inventoryUI.undressArrowsButton.gameObject.SetActive (fArrowsItem);
                selectedItem = _item;
                selectedItem.ui.background.color = new Color (0, 0.5f, 0, 200.0f / 255.0f);
            }
        }

        public void ResetItemsUI () {
            // Sorting by key first means grid order depends on item keys rather than on when items
            // were added. Items with equal keys have no set order.
            items.Sort ();
            int looseItemCount = 0;
            foreach (InventoryItem item in items) {
                if (item == PlayerController.Instance.weapons.rightItem){
                    // Dressed items sit at a fixed offset of (8, -8) in their slot field and do
                    // not take a grid cell.
                    item.ui.rtform.SetParent (Game.Instance.inventoryUI.rightHandField, false);
                    item.ui.rtform.anchoredPosition = new Vector2 (8, -8);

                    // This runs on every relayout, so listeners are cleared before one is added.
                    // Without that, one click would fire once for every past relayout.
                    item.ui.thisUIButton.onClick.RemoveAllListeners();
                    InventoryItem thisItem = item;
                    item.ui.thisUIButton.onClick.AddListener (delegate {
                        SelectDressedItem (thisItem);
                    });

                } else if (item == PlayerController.Instance.weapons.leftItem){
                    item.ui.rtform.SetParent (Game.Instance.inventoryUI.leftHandField, false);
                    item.ui.rtform.anchoredPosition = new Vector2 (8, -8);

                    item.ui.thisUIButton.onClick.RemoveAllListeners();
                    InventoryItem thisItem = item;
                    item.ui.thisUIButton.onClick.AddListener (delegate {
                        SelectDressedItem (thisItem);
                    });

                } else if (item == PlayerController.Instance.weapons.arrowsItem){
                    item.ui.rtform.SetParent (Game.Instance.inventoryUI.arrowsField, false);
                    item.ui.rtform.anchoredPosition = new Vector2 (8, -8);

                    item.ui.thisUIButton.onClick.RemoveAllListeners();
                    InventoryItem thisItem = item;
                    item.ui.thisUIButton.onClick.AddListener (delegate {
                        SelectDressedItem (thisItem);
                    });
                } else {
                    item.ui.rtform.SetParent (Game.Instance.inventoryUI.invenoryContainer, false);
                    // Loose items fill a grid five wide, spaced 70 apart, with rows 80 apart
                    // starting at y -10. For example, the eighth loose item (index 7) is in column
                    // 2, row 1, at (140, -90).
                    item.ui.rtform.anchoredPosition = new Vector2 (70 * (looseItemCount % 5), -10 - 80 * (looseItemCount / 5));

                    item.ui.thisUIButton.onClick.RemoveAllListeners();
                    InventoryItem thisItem = item;
                    item.ui.thisUIButton.onClick.AddListener (delegate {
                        SelectItem (thisItem);
                    });

                    looseItemCount++;
                }
            }
            // Up to 15 loose items, which is three rows, fit the base height of 300 with no
            // scrollbar. Beyond that the height grows by 80 per full row: 16 to 19 items give 300
            // + 80 * (3 - 2) = 380, and 20 items give 460.
            if (looseItemCount > 15){
                float delta = 300 + 80 * ((looseItemCount / 5) - 2);
                Game.Instance.inventoryUI.invenoryContainer.sizeDelta = new Vector2(0, delta);
                Game.Instance.inventoryUI.invenoryContainerScrollBar.SetActive (true);
            } else {
                Game.Instance.inventoryUI.invenoryContainer.sizeDelta = new Vector2(0, 300);
                Game.Instance.inventoryUI.invenoryContainerScrollBar.SetActive (false);
            }
        }

        /// <summary>
        /// Обновление левого окна, учитывая режим работы инвентаря и вкладку, если в режиме инвентаря
        /// </summary>
        public void ResetLeftSide () {
            // Branches on the current mode, so Mode must be set before this is called, as
            // ShowContainer and ShowBonfire do.
            switch (mode) {
                case InventoryMode.Bag :
                    if (Game.Instance.inventoryUI.bagMode == InventoryUI.BagMode.Player) {
                        Game.Instance.inventoryUI.playerField.parent.gameObject.SetActive (true);
                        Game.Instance.inventoryUI.craftFieldCommon.parent.gameObject.SetActive (false);
                        Game.Instance.inventoryUI.craftFieldWeapon.parent.gameObject.SetActive (false);
                        Game.Instance.inventoryUI.craftFieldBuildings.parent.gameObject.SetActive (false);
                        Game.Instance.inventoryUI.craftFieldFarming.parent.gameObject.SetActive (false);
                        // Health is rounded for display, and satiety is always shown out of a
                        // fixed 100.
                        Game.Instance.inventoryUI.hpText.text = Mathf.RoundToInt(PlayerController.Instance.Health).ToString() + "/" + Mathf.RoundToInt(PlayerController.Instance.maxHealth).ToString();
                        Game.Instance.inventoryUI.satietyText.text = Mathf.RoundToInt(PlayerController.Instance.Satiety).ToString() + "/" + "100";
                        Game.Instance.inventoryUI.damageText.text = PlayerController.Instance.weapons.damage.ToString();
                    } else {
                        Game.Instance.inventoryUI.playerField.parent.gameObject.SetActive (false);
                        // Common is the starting field and type, so BagMode.Common and any tab not
                        // listed below both show the common list.
                        RectTransform craftField = Game.Instance.inventoryUI.craftFieldCommon;
                        Craft.CraftType craftType = Craft.CraftType.Common;
                        switch (Game.Instance.inventoryUI.bagMode) {
                            case InventoryUI.BagMode.Weapon :
                                craftField = Game.Instance.inventoryUI.craftFieldWeapon;
                                craftType = Craft.CraftType.Weapon;
                                break;
                            case InventoryUI.BagMode.Buildings :
                                craftField = Game.Instance.inventoryUI.craftFieldBuildings;
                                craftType = Craft.CraftType.Buildings;
                                break;
                            case InventoryUI.BagMode.Farming :
                                craftField = Game.Instance.inventoryUI.craftFieldFarming;
                                craftType = Craft.CraftType.Farming;
                                break;
                        }
                        // Check recolours the ingredient rows so that they match current counts
                        // each time the tab is drawn.
                        foreach (CraftingItem craftingItem in Craft.Instance.craftingItemList){
                            if (craftingItem.craftType != craftType) continue;
                            Check (craftingItem);
                        }
                        craftField.parent.gameObject.SetActive (true);
                    }
                    break;
                case InventoryMode.Bonfire :
                    // Bonfire mode only refreshes ingredient colours; which fields are visible
                    // comes from the Mode setter.
                    foreach (CraftingItem craftingItem in Craft.Instance.craftingItemList){
                        if (craftingItem.craftType != Craft.CraftType.Bonfire) continue;
                        Check (craftingItem);
                    }
                    break;
                case InventoryMode.Contairer :
                    int count = 0;
                    // Each child is detached before Destroy because Unity defers destruction to
                    // the end of the frame, so childCount would not drop otherwise. The cap of 100
                    // ends the loop in any case.
                    while (Game.Instance.inventoryUI.containerField.childCount > 0 && count < 100) {
                        Transform item = Game.Instance.inventoryUI.containerField.GetChild (0);
                        item.parent = null;
                        Destroy (item.gameObject);
                        count++;
                    }
                    if (count > 90){
                        Debug.Log ("owerflow");
                    }
                    // container has to be set by ShowContainer before this branch runs.
                    Game.Instance.inventoryUI.containerNameLabel.text = container.name;
                    if (container.dictionary != null){
                        int count2 = 0;
                        foreach (KeyValuePair<Survival.Items.ItemKey, int> keyValuePair in container.dictionary) {

                            // These tiles are display-only copies built from the dictionary, not
                            // InventoryItems, and they get no click listener. They are rebuilt on
                            // every redraw, using the same five-wide grid and a blank label for a
                            // count of 1.
                            GameObject go = Instantiate (Resources.Load<GameObject> ("Inventory/InventoryItem"));
                            ItemUI ui = go.GetComponent<ItemUI>();
                            ui.sprite.sprite = Items.SpriteOfItem(keyValuePair.Key);
                            ui.countLabel.text = keyValuePair.Value != 1 ? keyValuePair.Value.ToString() : string.Empty;
                            ui.rtform.SetParent (Game.Instance.inventoryUI.containerField, false);
                            ui.rtform.anchoredPosition = new Vector2 (70 * (count2 % 5), -10 - 80 * (count2 / 5));
                            count2++;
                        }
                    }
                    break;
            }
        }

        public void ShowContainer(Container _container, bool _destroy){
            // The old listener is cleared first, so one click runs OnTakeAllInContainer once
            // however many containers were opened.
            Game.Instance.inventoryUI.containerTakeAllButton.onClick.RemoveAllListeners();
            // OnTakeAllInContainer reads the container and the destroy flag stored just below, so
            // both stay in place until the button is pressed.
            Game.Instance.inventoryUI.containerTakeAllButton.onClick.AddListener (OnTakeAllInContainer);
            container = _container;
            destroyContainer = _destroy;
            // The setter switches the panels. It has to run before ResetLeftSide, which branches
            // on mode and reads container.
            Mode = InventoryMode.Contairer;
            ResetItemsUI ();
            ResetLeftSide ();
            Game.Instance.state = Game.GameState.Bag;
        }

        public void ShowBonfire(){
            // Same order as ShowContainer: mode, tile layout, left panel, then the game state that
            // shows the bag.
            Mode = InventoryMode.Bonfire;
            ResetItemsUI ();
            ResetLeftSide ();
            Game.Instance.state = Game.GameState.Bag;
        }

        public void OnTakeAllInContainer(){
            if (container != null){
                if (container.dictionary != null){
                    // Keys are removed after the loop because changing a Dictionary while
                    // enumerating it throws InvalidOperationException. For example, 4 of a key in
                    // the container and 2 in the bag leave 6 in the bag.
                    List<Survival.Items.ItemKey> _removeItems = new List<Items.ItemKey>();
                    foreach (KeyValuePair<Survival.Items.ItemKey, int> _item in container.dictionary) {
                        SetPluralItemCount (_item.Key, GetPluralItemCount (_item.Key) + _item.Value);
                        _removeItems.Add (_item.Key);
                    }
                    foreach (Survival.Items.ItemKey _key in _removeItems) {
                        container.dictionary.Remove (_key);
                    }
                }
                // Destroy on a component removes only the Container and leaves its game object;
                // the object's layer is reset to 0 first.
                if (destroyContainer){
                    container.gameObject.layer = 0;
                    Destroy (container);
                }
            }
            // The bag closes whether or not a container was set.
            Game.Instance.OnCloseBagButton ();
        }
    }

    /// <summary>
    /// One bag entry with its own UI tile. It sorts by item key, so ResetItemsUI puts entries with
    /// the same key next to each other.
    /// </summary>
    public class InventoryItem: System.IComparable<InventoryItem>
    {
        public Items.ItemKey key;
        public Items.ItemType type;
        private int count;
        public ItemUI ui;
        /// <summary>
        /// The constructor always overwrites this. True marks a stack found by GetPluralItemCount;
        /// false marks a single entry from AddIndividualItem.
        /// </summary>
        public bool plural = true;

        public InventoryItem(Items.ItemKey _key, Items.ItemType _type, int _count, bool _plural){
            key = _key;
            type = _type;
            count = _count;
            plural = _plural;
            // Each item loads and instantiates its own tile from the Resources prefab. The tile
            // has no parent until ResetItemsUI places it.
            GameObject go = UnityEngine.Object.Instantiate (Resources.Load<GameObject> ("Inventory/InventoryItem"));
            ui = go.GetComponent<ItemUI>();
            ui.sprite.sprite = Items.SpriteOfItem(key);
            ui.countLabel.text = count != 1 ? count.ToString() : string.Empty;
        }

        /// <summary>
        /// Writing through Count keeps the label in step with the value. A count of 1 shows an
        /// empty label, so a lone item shows no number.
        /// </summary>
        public int Count {
            set {
                count = value;
                ui.countLabel.text = value != 1 ? value.ToString() : string.Empty;
            }
            get {
                return count;
            }
        }

        // реализация сортировки (по ключу предмета)
        public int CompareTo(InventoryItem other)
        {
            // A null other sorts before this item. Otherwise the key's enum value decides, and
            // equal keys compare as 0.
            if (other == null)
                return 1;
            else
                return ((int)key).CompareTo((int)other.key);
        }
    }

    /// <summary>
    /// The base call fixes the type as Food, which SelectItem and OnEatingButton rely on when they
    /// cast.
    /// </summary>
    public class InventoryItemFood : InventoryItem {
        public int hpValue;
        public int satietyValue;
        public InventoryItemFood(Items.ItemKey _key, int _count, bool _plural, int _hpValue, int _satietyValue) : base(_key, Items.ItemType.Food, _count, _plural) {
            hpValue = _hpValue;
            satietyValue = _satietyValue;
        }
    }

    /// <summary>
    /// Key and type are fixed to Torch and Other, the exact pair SelectItem tests to show the
    /// weapons menu without stats.
    /// </summary>
    public class InventoryItemTorch : InventoryItem {
        /// <summary>
        /// The constructor arguments replace these defaults of 10.
        /// </summary>
        public float torchMaxTime = 10;
        public float torchTime = 10;
        public InventoryItemTorch(int _count, bool _plural, float _torchMaxTime, float _torchTime) : base(Items.ItemKey.Torch, Items.ItemType.Other, _count, _plural) {
            torchMaxTime = _torchMaxTime;
            torchTime = _torchTime;
        }
    }

    /// <summary>
    /// attack and defend decide whether SelectItem shows the damage and armour rows; damage and
    /// armour supply the values shown.
    /// </summary>
    public class InventoryItemWeapon : InventoryItem {
        public int damage;
        public int treeDamage;
        public int stoneDamage;
        public int armour;
        public float distance;
        public float delay;
        public bool attack;
        public bool defend;
        public InventoryItemWeapon(Items.ItemKey _key, int _count, bool _plural, int _damage
            , int _treeDamage, int _stoneDamage, int _armour, float _distance, float _delay
            , bool _attack, bool _defend) : base(_key, Items.ItemType.Weapon, _count, _plural) {
            damage = _damage;
            treeDamage = _treeDamage;
            stoneDamage = _stoneDamage;
            armour = _armour;
            distance = _distance;
            delay = _delay;
            attack = _attack;
            defend = _defend;
        }
    }

    /// <summary>
    /// The Building type makes SelectItem show the buildings menu and lets OnBuildingButton cast
    /// the selection to this class.
    /// </summary>
    public class InventoryItemBuilding : InventoryItem {
        public Buildings.BuildingType buildingType;
        public InventoryItemBuilding(Items.ItemKey _key, int _count, bool _plural, Buildings.BuildingType _buildingType) : base(_key, Items.ItemType.Building, _count, _plural) {
            buildingType = _buildingType;
        }
    }
}
