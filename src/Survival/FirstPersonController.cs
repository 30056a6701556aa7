using UnityEngine;

namespace Survival
{
	/// <summary>
	/// Moves the player by the joystick, turns the view and keeps the player standing on the
	/// ground; nothing while locked or out of play.
	/// </summary>
	public class FirstPersonController : MonoBehaviour
	{
		public bool locked;
		public float speed = 4;
		public float lookSpeed = 1;
		public Transform cameraTransform;
		public int groundLayer = 10;
		public float height = 1;

		private float pitch;

		void Update ()
		{
			if (locked || Game.Instance.state != Game.GameState.Game)
				return;
			Vector2 move = Game.Instance.gameUI.joystick.JoystickAxis;
			Vector3 step = (transform.right * move.x + transform.forward * move.y) * speed * Time.deltaTime;
			step.y = 0;
			transform.position += step;

			transform.rotation = Quaternion.Euler (0, transform.eulerAngles.y + Input.GetAxis ("Mouse X") * lookSpeed, 0);
			pitch = Mathf.Clamp (pitch - Input.GetAxis ("Mouse Y") * lookSpeed, -80, 80);
			cameraTransform.localRotation = Quaternion.Euler (pitch, 0, 0);

			// Off the island the ground is the sea floor, below the water line.
			RaycastHit hit;
			if (Physics.Raycast (new Ray (transform.position + Vector3.up * 50, Vector3.down), out hit, 100, 1 << groundLayer)) {
				Vector3 position = transform.position;
				position.y = hit.point.y + height;
				transform.position = position;
			}
		}
	}
}
