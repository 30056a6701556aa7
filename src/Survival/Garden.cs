using UnityEngine;

namespace Survival
{
	/// <summary>
	/// A garden grows its crop for growthTime seconds of play.
	/// </summary>
	public class Garden : MonoBehaviour
	{
		public float growthTime = 60;
		public float timer;

		private Buildings.BuildingType type = Buildings.BuildingType.Pumpkin;

		/// <summary>
		/// Setting it, even to the same value, plants the crop again.
		/// </summary>
		public Buildings.BuildingType Type {
			get { return type; }
			set {
				type = value;
				timer = 0;
			}
		}

		public bool IsEnd {
			get { return timer >= growthTime; }
		}

		void Update ()
		{
			if (Game.Instance.state == Game.GameState.Game && timer < growthTime)
				timer = Mathf.Clamp (timer + Time.deltaTime, 0, growthTime);
		}
	}
}
