using UnityEngine;

namespace Survival
{
	/// <summary>
	/// The scene's animal points, one parent for each kind; LocationController reads them.
	/// </summary>
	public class Animals : MonoBehaviour
	{
		public enum AnimalType
		{
			Kangaroo,
			Crocodile,
			Aborigine
		}

		[System.Serializable]
		public class AnimalPoints
		{
			public Transform parentOfPoints;
			public AnimalType type;
		}

		public AnimalPoints kangaroo, crocodile, aborigine;
	}
}
