using UnityEngine;

namespace Survival
{
	/// <summary>
	/// The look of the level; PlayerController switches the under-water look.
	/// </summary>
	public class Level : MonoBehaviour
	{
		public static Level Instance;

		public GameObject underWaterEffect;

		private bool underWater;

		/// <summary>
		/// Set every frame; the effect is switched only on a change.
		/// </summary>
		public bool UnderWater {
			get { return underWater; }
			set {
				if (value != underWater) {
					underWater = value;
					underWaterEffect.SetActive (underWater);
				}
			}
		}

		void Awake ()
		{
			Instance = this;
			underWaterEffect.SetActive (false);
		}
	}
}
