/*
 * Drives a crafting confirmation dialog: OpenDialog binds an inventory and recipe, builds a row of
 * ingredient icons and shows the panel, and the plus and minus buttons change a batch multiplier.
 * OK passes the recipe and multiplier to the inventory only if the last ingredient check passed.
 * CheckIngredients runs after every change, recomputing needed amounts, colouring each icon and
 * caching the result in available.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using Survival;

public class CraftingDialogBox : MonoBehaviour
{
    public Image itemImage;
    /// <summary>
    /// Batch multiplier, not the number of items produced; the buttons never take it below 1.
    /// </summary>
    public int count;
    public Text countText;
    public GameObject okButton;
    public Inventory inventory;
    public RectTransform ingredientsField;
    public CraftingItem craftingItem;
    public List<CraftingIngredient> ingredients;

    /// <summary>
    /// Set only by CheckIngredients; true when every ingredient is covered, and also true for a
    /// recipe with no ingredients.
    /// </summary>
    bool available;

    public void OnOkButton()
    {
        if (available)
        {
            inventory.CraftItem(craftingItem, count);
            gameObject.SetActive(false);
        }
    }

    public void OnCancelButton()
    {
        gameObject.SetActive(false);
    }

    public void OnDecButton()
    {
        if (count > 1)
        {
            count--;
            // Shows the produced total, e.g. arrows yield 10 per craft, so a multiplier of 3
            // displays 30.
            countText.text = (craftingItem.count * count).ToString();
            CheckIngredients();
        }
    }

    public void OnIncButton()
    {
        count++;
        countText.text = (craftingItem.count * count).ToString();
        CheckIngredients();
    }

    public void OpenDialog(Inventory _inventory, CraftingItem _craftingItem)
    {
        inventory = _inventory;
        craftingItem = _craftingItem;
        itemImage.sprite = craftingItem.ui.sprite.sprite;
        count = 1;
        countText.text = (craftingItem.count*count).ToString();

        // Destroys the icons from the previous opening so they don't pile up inside
        // ingredientsField.
        if (ingredients != null)
        {
            for (int i = 0; i<ingredients.Count; i++)
            {
                GameObject.Destroy(ingredients[i].ui.gameObject);
                ingredients[i] = null;
            }
        }
        ingredients = new List<CraftingIngredient>();

        // Centres the icons, spaced 80 apart, around x=148: with two ingredients pos is 108,
        // placing them at 108 and 188.
        float pos = 148 - 0.5f * (craftingItem.ingredients.Count-1) * 80;

        for (int i = 0; i < craftingItem.ingredients.Count; i++)
        {
            CraftingIngredient ingr = new CraftingIngredient();
            ingr.key = craftingItem.ingredients[i].key;
            ingr.count = craftingItem.ingredients[i].count;

            GameObject invItem = GameObject.Instantiate(Resources.Load<GameObject>("Inventory/InventoryItem"));
            ingr.ui = invItem.GetComponent<ItemUI>();
            ingr.ui.sprite.sprite = craftingItem.ingredients[i].ui.sprite.sprite;
            ingr.ui.countLabel.text = ingr.count.ToString();
            ingr.ui.rtform.SetParent(ingredientsField,false);
            ingr.ui.rtform.anchoredPosition = new Vector2(pos+i*80,0);

            ingredients.Add(ingr);
        }

        CheckIngredients();
        
        gameObject.SetActive(true);
    }

    void CheckIngredients()
    {
        available = true;
        foreach (var ingr in ingredients)
        {
            var total = inventory.GetPluralItemCount(ingr.key);
            // E.g. a recipe needing 2 wood at multiplier 3 needs 6; holding 5 turns that icon red
            // and blocks OK.
            var need = count*ingr.count;
            var result = total >= need;
            ingr.ui.countLabel.text = (ingr.count*count).ToString();
            ingr.ui.countLabel.color = result ? new Color(0,1,0,1) : new Color(1,0,0,1);
            ingr.ui.background.color = result ? new Color(0,0.3f,0,1) : new Color(0.3f,0,0,1);
            if (!result) {
                available = false;
            }
        }

    }
}
