/*
 * Turns the selected input type into Player steering. The analog joystick and an external
 * controller set TargetAngle, touches aim the plane at the touched point, and buttons set
 * NormalizedTurn. It follows settings and game-state changes so that, while Running, only the
 * on-screen control for the current type is enabled; in any other state both are disabled.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour {
	
	public Camera gameCamera;
	public CNJoystick joystick;
	public ButtonsInput buttonsInput;

	public float touchDeadSpotHeight = 10;

	public float analogDeadSpot = 0.1f;

	private Settings.InputTypes inputType;
	private GameState.States state;
	
	private Player player;
	private Rigidbody2D rb2d;

	void Start () {
		player = GetComponent<Player >();
		rb2d = GetComponent<Rigidbody2D >();
		// The current state and input type are applied once here, before subscribing, so the
		// controls are correct even if no change event ever fires.
		state = GameState.instance.State;
		OnInputChanged (Settings.instance.InputType);

		Settings.InputChangedListeners += OnInputChanged;
		GameState.StateChangedListeners += OnStateChanged;
	}

	void OnDestroy () {
		Settings.InputChangedListeners -= OnInputChanged;
		GameState.StateChangedListeners -= OnStateChanged;
	}
	
	private void OnStateChanged (GameState.States state) {
		this.state = state;
		CheckInput (state);
	}
	
	private void OnInputChanged (Settings.InputTypes type) {
		inputType = type;
		if (inputType == Settings.InputTypes.Analog) {
			joystick.ControllerMovedEvent += JoystickMoved;
		}
		else {
			joystick.ControllerMovedEvent -= JoystickMoved;
		}
		CheckInput (state);
	}

	private void CheckInput (GameState.States state) {
		if (state == GameState.States.Running) {
			if (inputType == Settings.InputTypes.Analog) {
				joystick.Enable ();
			}
			else {
				joystick.Disable ();
			}
			if (inputType == Settings.InputTypes.Buttons) {
				buttonsInput.Enable ();
			}
			else {
				buttonsInput.Disable ();
			}
		}
		else {
			joystick.Disable ();
			buttonsInput.Disable ();
		}
	}

	private void JoystickMoved (Vector3 position, CNAbstractController controller) {
		player.TargetAngle = Mathf.Atan2 (position.y, position.x);
	}

	void Update () {
		// No steering while the plane is destroyed or the game is not Running.
		if (!player.Active || state != GameState.States.Running) {
			return;
		}

		// external joystick control
		if (Settings.instance.ExternalControllerEnabled && !Input.GetMouseButton (0)) {
			Vector2 vector = new Vector2(Input.GetAxis ("Horizontal"), Input.GetAxis ("Vertical"));
			// SqrMagnitude is the squared length, so a dead spot of 0.1 means a stick deflection
			// of about 0.316.
			if (vector.SqrMagnitude () > analogDeadSpot) {
				player.TargetAngle = Mathf.Atan2 (vector.y, vector.x);
			}
		}
		
		if (inputType == Settings.InputTypes.Touch) {
			if (Input.GetMouseButton (0)) {
				Vector3 position = gameCamera.ScreenToWorldPoint (Input.mousePosition);
				// The top edge of the view is the camera y plus half the camera height; touches
				// within touchDeadSpotHeight of that edge are ignored.
				if (position.y < gameCamera.transform.position.y + CameraController.instance.CameraHeight * 0.5f - touchDeadSpotHeight) {
					// The target is the direction from the plane to the touched point.
					Vector2 vector = new Vector2(position.x - rb2d.position.x, position.y - rb2d.position.y);
					player.TargetAngle = Mathf.Atan2 (vector.y, vector.x);
				}
			}
		}
		else if (inputType == Settings.InputTypes.Buttons) {
			player.NormalizedTurn = buttonsInput.NormalizedTurn;
		}

	}

}
