/*
 * Each physics step matches the world to the enabled flags of all three kinds' lists. An enabled
 * entry with no object gets one cloned from the prefab at its stored position and named as the
 * prefab, and a disabled entry loses its object and goes back to null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Survival
{
	/// <summary>
	/// Brings each enabled animal into the world and takes away each disabled one.
	/// </summary>
	public class AnimalController : MonoBehaviour
	{
		[System.Serializable]
		public class AnimalData
		{
			public GameObject prefab;
			public List<AnimalPair> animalInstances = new List<AnimalPair> ();
		}

		public AnimalData kangarooData, crocodileData, aborigineData;

		void FixedUpdate ()
		{
			UpdateData (kangarooData);
			UpdateData (crocodileData);
			UpdateData (aborigineData);
		}

		void UpdateData (AnimalData data)
		{
			foreach (AnimalPair pair in data.animalInstances) {
				if (pair.parameters.enabled && pair.instance == null) {
					pair.instance = Instantiate (data.prefab, pair.parameters.position, Quaternion.identity);
					pair.instance.name = data.prefab.name;
				} else if (!pair.parameters.enabled && pair.instance != null) {
					Destroy (pair.instance);
					pair.instance = null;
				}
			}
		}
	}
}
