/*
 * Holds public references to one item view's rect transform, two images, count label and button.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Survival {
    public class ItemUI : MonoBehaviour {
        public RectTransform rtform;
        public Image background;
        public Image sprite;
        public Text countLabel;
        public Button thisUIButton;

    }
}
