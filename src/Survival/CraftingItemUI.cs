/*
 * Holds the UI references of one recipe row, which CraftingItem reads from its instantiated row
 * prefab.
 */
using Survival;

using UnityEngine;
using UnityEngine.UI;

namespace Survival
{
    public class CraftingItemUI : MonoBehaviour
    {
        public RectTransform rtform;
        public RectTransform ingrRTform;
        public Image background;
        public Image sprite;
        public Text countLabel;
        public Button makingButton;
        
    }
}
