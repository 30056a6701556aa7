using UnityEngine;

namespace Survival
{
	/// <summary>
	/// An animal's place in the world; enabled while its chunk is near the player.
	/// </summary>
	public class AnimalPRMS
	{
		public int id;
		public Animals.AnimalType type;
		public Vector3 position;
		public bool enabled;
	}

	/// <summary>
	/// An animal and the object that shows it, null while it is away.
	/// </summary>
	public class AnimalPair
	{
		public AnimalPRMS parameters;
		public GameObject instance;
	}
}
