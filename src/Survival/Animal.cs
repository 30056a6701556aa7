/*
 * Keeps an animal's health and, for a hostile one, strikes the player at close range. Health
 * starts at maxHealth in Awake. While the game is playing, each Update counts attackTimer down,
 * and once it is spent with the player within reach, it calls PlayerController.GetHit with damage
 * and restarts the timer at attackDelay. The hit that brings health to zero or below turns the
 * object into a Container of meat Meat on the container layer and removes the Animal component.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Survival
{
	/// <summary>
	/// A live animal; its tag is its kind. At no health its body becomes a container of meat.
	/// </summary>
	public class Animal : MonoBehaviour, HitableObject
	{
		public float maxHealth = 100;
		public bool hostile;
		public float damage;
		public float reach = 2;
		public float attackDelay = 1.5f;
		public int meat = 2;

		private float health;
		private float attackTimer;

		public float Health {
			get { return health; }
		}

		void Awake ()
		{
			health = maxHealth;
		}

		void Update ()
		{
			if (Game.Instance.state != Game.GameState.Game || !hostile || PlayerController.Instance == null)
				return;
			if (attackTimer > 0)
				attackTimer -= Time.deltaTime;
			if (attackTimer <= 0 && Vector3.Distance (transform.position, PlayerController.Instance.transform.position) <= reach) {
				PlayerController.Instance.GetHit (damage);
				attackTimer = attackDelay;
			}
		}

		public void GetHit (float _damage)
		{
			if (health <= 0)
				return;
			health -= _damage;
			if (health <= 0) {
				Container container = gameObject.AddComponent<Container> ();
				container.dictionary = new Dictionary<Items.ItemKey, int> { { Items.ItemKey.Meat, meat } };
				gameObject.layer = PlayerController.Instance.containerLayer;
				UISounds.PlaySound ("death");
				Destroy (this);
			}
		}
	}
}
