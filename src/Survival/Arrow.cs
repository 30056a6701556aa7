/*
 * Flies an arrow once StartArrow gives it a velocity: each frame while the game is running, it
 * casts a ray along the path moved since the last frame, damages a hit object on the enemy layer,
 * and is destroyed on any hit or when its lifetime runs out.
 */
using UnityEngine;

namespace Survival 
{
	public class Arrow : MonoBehaviour
	{
		public float lifeTime;
		public int enemyLayer;
		public int[] collisionLayers;

		private int layerMask;
		private bool started;

		private Vector3 prevPos;

		private Rigidbody rigidbody;

		public float damage;

		public GameObject child;
		public TrailRenderer trail;

		// Use this for initialization
		void Start ()
		{

		}

		// Update is called once per frame
		void Update ()
		{
			// Nothing happens before StartArrow, and lifetime does not count down while the game
			// state is not Game.
			if (started && Game.Instance.state == Game.GameState.Game) {
				if (child.layer != 0) {
					child.layer = 0;
				}
				if (!trail.enabled) {
					trail.enabled = true;
				}
				if (lifeTime > 0) {
					lifeTime -= Time.deltaTime;
					Vector3 newPos = transform.position;
					// Testing the segment between frames catches colliders the arrow would
					// otherwise pass through in a single step.
					Ray ray = new Ray (prevPos, newPos - prevPos);
					float dist = Vector3.Distance (prevPos, newPos);

					RaycastHit hit = new RaycastHit ();
					if (Physics.Raycast (ray, out hit, dist, layerMask)) {
						if (hit.collider.gameObject.layer == enemyLayer) 
						{
							HitableObject curObj = hit.collider.attachedRigidbody != null
								? hit.collider.attachedRigidbody.gameObject.GetComponent<HitableObject> ()
								: null;
							if (curObj != null)
							{
								// Damage varies by up to 20% either way, e.g. 10 becomes 8 to 12.
								curObj.GetHit (damage * Random.Range(0.8f, 1.2f));
								UISounds.PlaySoundWithAudioSource ("bag");
								PlayerController.Instance.bowTargetLabelTimer = 4;
								PlayerController.Instance.bowTarget = hit.collider.attachedRigidbody != null
									? hit.collider.attachedRigidbody.gameObject.GetComponent<Animal> ()
									: null;
							}
						}
						GameObject.Destroy (gameObject);
					}
					// Points the arrow along its last movement.
					transform.LookAt (newPos + (newPos - prevPos));
					prevPos = newPos;
				} else {
					GameObject.Destroy (gameObject);
				}
			}
		}

		public void StartArrow( Vector3 velocity)
		{
			layerMask = 0;
			foreach (int i in collisionLayers)
			{
				// Builds the raycast mask from layer numbers, e.g. layers 0 and 8 give 1 | 256 =
				// 257.
				layerMask |= 1 << (i & 31);
			}
			rigidbody = gameObject.GetComponent<Rigidbody> ();
			started = true;
			prevPos = transform.position;
			rigidbody.isKinematic = false;
			rigidbody.velocity = velocity;
		}
	}
}
