/*
 * Sets state on the player plane, steps frames with GameScene.Step and reads back its body,
 * animator, trail and render to check steering, input handling, boost, shield, crash and Rotate.
 * Each test calls Start first, and the two that steer call Run so that the game state is Running
 * and the plane leaves its menu speed. Heading is read from the body's velocity rather than its
 * rotation, so the turn checks also show that the velocity follows the steering. Private fields
 * are read through Get and set through GameScene.Set, and static listener fields are counted
 * through reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlightTests : SceneTest {
	/// <summary>
	/// One frame's time; the Rotate check, 90 degrees a second over two frames giving 3 degrees,
	/// holds for a frame of 1/60 s.
	/// </summary>
	private const float Dt = GameScene.FrameTime;

	private Rigidbody2D Body {
		get { return scene.player.GetComponent<Rigidbody2D> (); }
	}

	private float Heading {
		get { return Mathf.Atan2 (Body.velocity.y, Body.velocity.x); }
	}

	/// <summary>
	/// Both steps are needed before a frame gives the plane its running speed, which the first test
	/// reads as 5.
	/// </summary>
	private void Run () {
		GameState.instance.State = GameState.States.Running;
		scene.player.SetMenuSpeed (false);
	}

	[Fact]
	public void SteeringTurnsAtMostOneStepSnapsWithinItAndSetsSpeedTiltAndFlip () {
		Start ();
		Run ();
		// Heading down, target up: the turn is capped at angularSpeed x multiplier x dt.
		scene.player.TargetAngle = Mathf.PI / 2;
		float before = Heading;
		// One frame at the cap of 2 rad/s turns the heading by 2 × Dt, the body's rotation follows
		// the heading in degrees, and a squared speed of 25 shows the speed stays 5 through the
		// turn.
		GameScene.Step (1);
		Assert.Equal (before + 2 * Dt, Heading, 4);
		Assert.Equal (Heading * Mathf.Rad2Deg, Body.rotation, 3);
		Assert.Equal (25, Body.velocity.SqrMagnitude (), 3);
		// Within one step it snaps onto the target.
		scene.player.TargetAngle = Heading + Dt;
		// The target is captured before the step, since Heading itself moves; a remaining turn of
		// Dt is under the 2 × Dt cap, so the heading lands on it exactly.
		float target = Heading + Dt;
		GameScene.Step (1);
		Assert.Equal (target, Heading, 4);

		// A left turn tilts up to 1 and unflips the render; a right turn flips it.
		scene.player.TargetAngle = Heading + Mathf.PI / 2;
		// Thirty frames give the tilt time to reach its limit of 1 and the render time to flip to
		// the side of the turn.
		GameScene.Step (30);
		Assert.Equal (1, scene.player.animator.GetFloat ("Tilt"));
		Assert.Equal (-1, scene.player.render.transform.localScale.x);
		scene.player.TargetAngle = Heading - Mathf.PI / 2;
		GameScene.Step (30);
		Assert.Equal (1, scene.player.render.transform.localScale.x);

		// Buttons turn at a fixed rate, and hold the heading without a turn.
		Settings.instance.InputType = Settings.InputTypes.Buttons;
		// A NormalizedTurn of 5 still turns by only 2 × Dt radians in the frame, the same step
		// that steering reached above.
		scene.player.NormalizedTurn = 5;
		float rotation = Body.rotation;
		GameScene.Step (1);
		Assert.Equal (rotation + 2 * Dt * Mathf.Rad2Deg, Body.rotation, 3);
		// With a zero turn the rotation holds to four decimals, although the plane keeps moving.
		scene.player.NormalizedTurn = 0;
		rotation = Body.rotation;
		GameScene.Step (1);
		Assert.Equal (rotation, Body.rotation, 4);

		// Speed is the mode speed x boost multiplier x the game mode's multiplier.
		GameState.instance.GameMode = GameMode.Fast;
		scene.player.SpeedMultiplier = 2;
		GameScene.Step (1);
		// 15 squared: the running speed 5 × the boost multiplier 2 × 1.5 for Fast.
		Assert.Equal (225, Body.velocity.SqrMagnitude (), 2);
		scene.player.SetMenuSpeed (true);
		GameScene.Step (1);
		// 9 squared; by the same product with the factors 2 and 1.5, the menu speed is 3.
		Assert.Equal (81, Body.velocity.SqrMagnitude (), 2);
	}

	[Fact]
	public void InputReachesThePlaneFromTheControlOfTheInputTypeWhileRunning () {
		Start ();
		// In the menu no on-screen control is shown.
		Assert.False (scene.joystick.enabled);
		Assert.False (scene.buttons.gameObject.activeSelf);
		Run ();
		scene.player.SetPosition (0, -5);

		// A touch below the dead spot steers toward it; one inside it does not.
		Input.mousePosition = new Vector3 (540, 960);
		Input.SetMouseButton (0, true);
		GameScene.Step (1);
		Assert.Equal (Mathf.PI / 2, (float)Get (scene.player, "targetAngle"), 2);
		scene.player.TargetAngle = 0;
		Input.mousePosition = new Vector3 (540, 1900);
		GameScene.Step (1);
		Assert.Equal (0f, Get (scene.player, "targetAngle"));
		Input.SetMouseButton (0, false);

		// Analog shows the joystick, and its drag steers.
		Settings.instance.InputType = Settings.InputTypes.Analog;
		Assert.True (scene.joystick.enabled);
		Assert.False (scene.buttons.gameObject.activeSelf);
		// The joystick measures from where the press began: pressing at (100, 100) and dragging to
		// (100, 50) points straight down, -π/2.
		Input.mousePosition = new Vector3 (100, 100);
		Input.SetMouseButton (0, true);
		GameScene.Step (1);
		Input.mousePosition = new Vector3 (100, 50);
		GameScene.Step (1);
		Assert.Equal (-Mathf.PI / 2, (float)Get (scene.player, "targetAngle"), 4);
		Input.SetMouseButton (0, false);

		// Buttons show the buttons; the joystick no longer steers even when shown.
		Settings.instance.InputType = Settings.InputTypes.Buttons;
		Assert.False (scene.joystick.enabled);
		Assert.True (scene.buttons.gameObject.activeSelf);
		scene.buttons.Press (-1);
		// The joystick is enabled by hand and dragged right from (100, 50) to (200, 50), which
		// would steer to 0; the target staying at -π/2 shows that the drag is ignored, while the
		// button press sets normalizedTurn to -1.
		scene.joystick.Enable ();
		Input.SetMouseButton (0, true);
		GameScene.Step (1);
		Input.mousePosition = new Vector3 (200, 50);
		GameScene.Step (1);
		Assert.Equal (-Mathf.PI / 2, (float)Get (scene.player, "targetAngle"), 4);
		Assert.Equal (-1, Get (scene.player, "normalizedTurn"));

		// Leaving Running hides them again.
		GameState.instance.State = GameState.States.GameOver;
		Assert.False (scene.joystick.enabled);
		Assert.False (scene.buttons.gameObject.activeSelf);

		// A reloaded scene leaves only the new objects listening.
		EngineLoop.DestroyAll ();
		scene = GameScene.Load ();
		GameScene.Step (1);
		Assert.Equal (new [] { 1, 1, 2 }, new [] { Listeners (typeof (Settings), "InputChangedListeners"),
			Listeners (typeof (GameState), "StateChangedListeners"), Listeners (typeof (SocialController), "LoginChangedListeners") });
	}

	/// <summary>
	/// Reads a private static delegate field by reflection and counts its subscribers; the field
	/// must hold at least one, since a null delegate gives no invocation list.
	/// </summary>
	private static int Listeners (System.Type type, string name) {
		return ((System.Delegate)type.GetField (name, BindingFlags.Static | BindingFlags.NonPublic).GetValue (null)).GetInvocationList ().Length;
	}

	[Fact]
	public void BoostMultipliesSpeedCompoundsRestartsAndEnds () {
		Start ();
		// A boost multiplies speed by 1.5 and a second one compounds it to 1.5 × 1.5 = 2.25. 170
		// frames later it is still active, though 230 have passed since the first boost, so the
		// second restarted the timer; 20 more end it and bring the multiplier back to 1.
		scene.player.ActivateBoost ();
		Assert.Equal (1.5f, scene.player.SpeedMultiplier);
		GameScene.Step (60);
		scene.player.ActivateBoost ();
		Assert.Equal (2.25f, scene.player.SpeedMultiplier, 4);
		GameScene.Step (170);
		Assert.True (scene.player.BoostActive);
		GameScene.Step (20);
		Assert.False (scene.player.BoostActive);
		Assert.Equal (1, scene.player.SpeedMultiplier);
	}

	/// <summary>
	/// The speed is zeroed before activation so the clone stays where it is put; placed on the
	/// plane, it overlaps the plane's collider and the next step sends OnTriggerEnter2D to both.
	/// </summary>
	private Missile MissileAtThePlane () {
		GameObject missile = Object.Instantiate (scene.missilePrefab);
		missile.GetComponent<Missile> ().speed = 0;
		missile.SetActive (true);
		missile.transform.position = scene.player.transform.position;
		return missile.GetComponent<Missile> ();
	}

	[Fact]
	public void ShieldTakesOneHitAndAHitWithoutItCrashesThePlane () {
		Start ();
		GameController.instance.StartGame (GameMode.Normal);
		scene.player.ActivateShield ();
		Missile missile = MissileAtThePlane ();
		// The first hit only uses up the shield: the plane flies on and the missile stays active.
		GameScene.Step (1);
		Assert.False (scene.player.ShieldActive);
		Assert.False (scene.player.shield.activeSelf);
		Assert.True (scene.player.Active);
		Assert.True (missile.gameObject.activeSelf);

		ExpectSave ();
		// The missile is moved away for one step so the pair stops overlapping; trigger messages
		// go out only when an overlap begins, so without this step the second hit would never
		// arrive.
		missile.transform.position = new Vector3 (100, 100);
		GameScene.Step (1);
		missile.transform.position = scene.player.transform.position;
		GameScene.Step (1);
		Assert.Equal (GameState.States.GameOver, GameState.instance.State);
		Assert.False (scene.player.Active);
		// The crash stops the body, disables its collider, deactivates the missile, plays the
		// explosion and ends the round, which saves the profile.
		Assert.Equal (0, Body.velocity.SqrMagnitude ());
		Assert.False (scene.player.GetComponent<Collider2D> ().enabled);
		Assert.False (missile.gameObject.activeSelf);
		Assert.True (scene.explosionAudio.isPlaying);
		WaitForSave ();

		// Without game sound the explosion is silent.
		GameScene.Set (SoundController.instance, "gameSoundEnabled", false);
		scene.explosionAudio.isPlaying = false;
		GameController.instance.StartGame (GameMode.Normal);
		ExpectSave ();
		MissileAtThePlane ();
		GameScene.Step (1);
		Assert.False (scene.player.Active);
		Assert.False (scene.explosionAudio.isPlaying);
		WaitForSave ();
	}

	[Fact]
	public void TrailEmissionShiftsWithTiltAndEachTrailKeepsItsX () {
		Start ();
		// At tilt 1 the emission splits 5 and 15 between the left and right trails and their
		// heights sit 0.4 apart around -0.5, while the x positions stay at ±0.3.
		scene.trail.UpdateTrail (0, 1, false);
		Assert.Equal (5, scene.trail.trailLeft.emissionRate, 4);
		Assert.Equal (15, scene.trail.trailRight.emissionRate, 4);
		Assert.Equal (-0.3f, scene.trail.trailLeft.transform.localPosition.x);
		Assert.Equal (0.3f, scene.trail.trailRight.transform.localPosition.x);
		Assert.Equal (-0.3f, scene.trail.trailLeft.transform.localPosition.y, 4);
		Assert.Equal (-0.7f, scene.trail.trailRight.transform.localPosition.y, 4);
		// Tilt 0.6 reaches the third adjustment, as 0.2 and 0.4 reach the first and second.
		scene.trail.UpdateTrail (0, 0.6f, false);
		Assert.Equal (-0.35f, scene.trail.trailLeft.transform.localPosition.y, 4);
		Assert.Equal (-0.65f, scene.trail.trailRight.transform.localPosition.y, 4);
	}

	[Fact]
	public void RotateTurnsByRotationSpeedTimesDeltaTime () {
		Start ();
		// The new object is active, so the component gets Awake at once; its Start and Update both
		// run on the first Step, and 90 degrees a second for two frames of 1/60 s gives 3 degrees.
		Rotate rotate = new GameObject ("Spinner").AddComponent<Rotate> ();
		rotate.rotationSpeed = 90;
		GameScene.Step (2);
		Assert.Equal (3, rotate.transform.eulerAngles.z, 3);
	}
}
