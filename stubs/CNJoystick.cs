// Stand-in for CN Controls' on-screen joystick, the third-party control that PlayerInput uses.
// While it is enabled and the pointer is held, it reports the drag direction from where the press
// began.
using UnityEngine;

public abstract class CNAbstractController : MonoBehaviour {
	public delegate void ControllerMovedEventHandler (Vector3 input, CNAbstractController sender);

	public event ControllerMovedEventHandler ControllerMovedEvent;

	public void Enable () {
		enabled = true;
	}

	public void Disable () {
		enabled = false;
	}

	protected void OnControllerMoved (Vector3 input) {
		if (ControllerMovedEvent != null) {
			ControllerMovedEvent (input, this);
		}
	}
}

public class CNJoystick : CNAbstractController {
	private bool pressed;
	private Vector3 pressPosition;

	void Update () {
		if (!Input.GetMouseButton (0)) {
			pressed = false;
			return;
		}
		if (!pressed) {
			pressed = true;
			pressPosition = Input.mousePosition;
			return;
		}
		Vector3 drag = Input.mousePosition - pressPosition;
		if (drag.magnitude > 0) {
			OnControllerMoved (drag.normalized);
		}
	}
}
