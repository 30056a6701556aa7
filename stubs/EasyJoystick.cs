// Stand-in for EasyJoystick, the touch-joystick asset: the axis that the host holds for the player.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public Vector2 JoystickAxis;
}
