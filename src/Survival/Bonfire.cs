using UnityEngine;

namespace Survival
{
	/// <summary>
	/// A placed bonfire burns for lifeTime seconds of play.
	/// </summary>
	public class Bonfire : MonoBehaviour
	{
		public float lifeTime = 120;
		public float timer;

		void Awake ()
		{
			timer = lifeTime;
		}

		void Update ()
		{
			if (Game.Instance.state == Game.GameState.Game && timer > 0)
				timer = Mathf.Clamp (timer - Time.deltaTime, 0, lifeTime);
		}
	}
}
