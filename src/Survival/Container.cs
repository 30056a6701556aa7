using UnityEngine;
using System.Collections.Generic;

namespace Survival
{
	/// <summary>
	/// Items lying in the world (a chest, an animal's body); its name is its object's name.
	/// </summary>
	public class Container : MonoBehaviour
	{
		public Dictionary<Items.ItemKey, int> dictionary;
	}
}
