/*
 * Moves a launched boomerang in a straight line and checks each frame's travel for hits.
 * StartBoomerang must come first: it builds the layer mask from collisionLayers, stores the
 * velocity and start point, and sets started. Until then, or while the game is not playing, Update
 * does nothing. Each frame lifeTime counts down and a ray is cast over the step. A hit on an
 * enemy-layer rigidbody's HitableObject deals damage times a random 0.8 to 1.2 and sets the
 * player's bow target, and any hit destroys the boomerang.
 */
using UnityEngine;

namespace Survival
{
	/// <summary>
	/// A thrown boomerang flies straight at its velocity and checks each frame's path for hits,
	/// as Arrow does.
	/// </summary>
	public class Boomerang : MonoBehaviour
	{
		public float lifeTime;
		public int enemyLayer;
		public int[] collisionLayers;
		public float damage;

		private int layerMask;
		private bool started;
		private Vector3 velocity;
		private Vector3 prevPos;

		void Update ()
		{
			if (!started || Game.Instance.state != Game.GameState.Game)
				return;
			lifeTime -= Time.deltaTime;
			if (lifeTime <= 0) {
				Destroy (gameObject);
				return;
			}
			Vector3 newPos = prevPos + velocity * Time.deltaTime;
			RaycastHit hit;
			if (Physics.Raycast (new Ray (prevPos, newPos - prevPos), out hit, Vector3.Distance (prevPos, newPos), layerMask)) {
				if (hit.collider.gameObject.layer == enemyLayer && hit.collider.attachedRigidbody != null) {
					GameObject target = hit.collider.attachedRigidbody.gameObject;
					HitableObject hitable = target.GetComponent<HitableObject> ();
					if (hitable != null) {
						hitable.GetHit (damage * Random.Range (0.8f, 1.2f));
						UISounds.PlaySoundWithAudioSource ("bag");
						PlayerController.Instance.bowTargetLabelTimer = 4;
						PlayerController.Instance.bowTarget = target.GetComponent<Animal> ();
					}
				}
				Destroy (gameObject);
			}
			transform.position = newPos;
			prevPos = newPos;
		}

		public void StartBoomerang (Vector3 velocity)
		{
			layerMask = 0;
			foreach (int i in collisionLayers)
				layerMask |= 1 << (i & 31);
			this.velocity = velocity;
			prevPos = transform.position;
			started = true;
		}
	}
}
