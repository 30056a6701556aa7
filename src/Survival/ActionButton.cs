using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Survival
{
	/// <summary>
	/// Points the game's action button at the action for what the player aims at.
	/// </summary>
	public class ActionButton
	{
		public enum ActionButtonType
		{
			Hand,
			Bonfire,
			Pumpkin,
			Door
		}

		private Image image;
		private Button button;
		private UnityAction[] actions;
		private ActionButtonType type;

		public ActionButton (Image image, Button button, UnityAction openContainer, UnityAction bonfire, UnityAction harvest, UnityAction door)
		{
			this.image = image;
			this.button = button;
			// Indexed by ActionButtonType.
			actions = new UnityAction[] { openContainer, bonfire, harvest, door };
			Apply (ActionButtonType.Hand);
		}

		/// <summary>
		/// Set every physics step; the button changes only when the type does.
		/// </summary>
		public ActionButtonType Type {
			get { return type; }
			set {
				if (value != type)
					Apply (value);
			}
		}

		private void Apply (ActionButtonType value)
		{
			type = value;
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener (actions [(int)value]);
			image.sprite = Resources.Load<Sprite> ("Pics/" + value);
		}
	}
}
