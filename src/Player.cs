/*
 * Moves and steers the plane through its Rigidbody2D each physics tick. It uses one of two modes:
 * turning toward targetAngle, which is set through TargetAngle, or turning at a fixed rate in the
 * direction of normalizedTurn. Each tick also updates tilt, which drives the sprite flip, the
 * animator, PlayerTrail and the engine pitch. A missile hit uses up the shield if it is up;
 * otherwise it ends the game and disables the plane until Reset restores it.
 */
using UnityEngine;

public class Player : MonoBehaviour {

	public float menuSpeed, speed;

	public GameObject render, shield;

	public ParticleSystem explostion;
	public AudioSource explotionAudio;

	public Camera gameCamera;
	public Animator animator;

	public float angularSpeed = 1, tiltSpeed = 10;
	public float tiltPitchChange = 0.5f, boostPitchChange = 0.2f;

	public bool tiltEnabled = true;

	/// <summary>
	/// Heading differences at or below this many radians count as already on target, so tilt decays
	/// instead of growing.
	/// </summary>
	private const float minAngle = 0.001f;

	private Rigidbody2D rb2d;
	private Collider2D col2d;
	private PlayerTrail trail;
	private AudioSource engineAudio;

	private GameParamsProvider paramsProvider;

	private bool active = true;

	private PlayerBoost boost;

	private float baseEnginePitch;

	private float targetAngle;
	private float tilt;
	private bool flip;
	private bool shieldActive;

	/// <summary>
	/// Only -1, 0 or 1, enforced by the NormalizedTurn setter.
	/// </summary>
	private int normalizedTurn;

	private float currentSpeed;

	void Awake () {
		rb2d = GetComponent<Rigidbody2D >();
		col2d = GetComponent<Collider2D >();
		trail = GetComponent<PlayerTrail >();
		engineAudio = GetComponent<AudioSource >();
		boost = GetComponent<PlayerBoost >();
		baseEnginePitch = engineAudio.pitch;
		currentSpeed = menuSpeed;
		SpeedMultiplier = 1;
		// Reset touches rb2d, col2d, trail and boost, so it must run after they are fetched above.
		Reset ();
	}

	void Start () {
		paramsProvider = GameParamsProvider.instance;
	}

	public void SetMenuSpeed (bool isInMenu) {
		currentSpeed = isInMenu ? menuSpeed : speed;
	}

	void FixedUpdate () {
		if (!active) {
			return;
		}
		UpdateInput (Time.fixedDeltaTime);
	}
	
	private void UpdateInput (float deltaTime) {
		float endAngle;
		// Analog, touch, and the Start state steer toward targetAngle; any other input type turns
		// by normalizedTurn.
		if (Settings.instance.InputType == Settings.InputTypes.Analog || Settings.instance.InputType == Settings.InputTypes.Touch || GameState.instance.State == GameState.States.Start) {
			endAngle = GetTargetBasedEndAngle(deltaTime);
		} else {
			endAngle = GetTurnBasedEndAngle(deltaTime);
		}
		rb2d.rotation = endAngle * Mathf.Rad2Deg;
		// The final speed multiplies currentSpeed, the boost multiplier and the game params
		// multiplier, e.g. 5 * 1.5 * 1 gives 7.5 along the heading.
		rb2d.velocity = new Vector2(Mathf.Cos (endAngle), Mathf.Sin (endAngle)) * currentSpeed * SpeedMultiplier * paramsProvider.Params.speedMultiplier;
		
		// Keeps tilt in [-1, 1] however much the angle steps above added.
		tilt = Mathf.Clamp(tilt, -1, 1);

		// At exactly zero tilt the previous flip is kept, so the sprite does not snap back when
		// turning stops.
		if (tilt < 0) {
			flip = true;
		}
		else if (tilt > 0) {
			flip = false;
		}
		
		render.transform.localScale = new Vector3(flip ? 1 : -1, 1, 1);
		
		animator.SetFloat ("Tilt", Mathf.Abs (tilt));

		trail.UpdateTrail (endAngle, tilt, flip);

		// For example, base pitch 1, tilt -0.6 and an active boost give 1 + 0.3 + 0.2 = 1.5 with
		// the default pitch changes.
		engineAudio.pitch = baseEnginePitch + Mathf.Abs (tilt) * tiltPitchChange + (boost.Active ? boostPitchChange : 0);
	}

	private float GetTurnBasedEndAngle (float deltaTime) {
		float currentAngle = rb2d.rotation * Mathf.Deg2Rad;
		// With no turn input the heading is kept and tilt decays toward zero.
		if (normalizedTurn == 0) {
			ReduceTilt (deltaTime);
			return currentAngle;
		}

		// The heading changes by angularSpeed radians per second, scaled by the params multiplier,
		// in the sign of normalizedTurn.
		float endAngle = currentAngle + normalizedTurn * angularSpeed * paramsProvider.Params.speedMultiplier * deltaTime;

		if (tiltEnabled)
			tilt += (endAngle - currentAngle) * deltaTime * tiltSpeed * paramsProvider.Params.speedMultiplier * 10;

		return endAngle;
	}

	private float GetTargetBasedEndAngle (float deltaTime) {
		// The current heading comes from the velocity here, while the turn-based mode reads it
		// from rb2d.rotation.
		float currentAngle = Mathf.Atan2(rb2d.velocity.y, rb2d.velocity.x);

		float dAngle = Mathf.DeltaAngle (currentAngle * Mathf.Rad2Deg, targetAngle * Mathf.Rad2Deg) * Mathf.Deg2Rad;

		float endAngle = targetAngle;

		float absAngle = Mathf.Abs (dAngle);

		// Only a difference above minAngle counts as a turn; otherwise tilt decays.
		if (absAngle > minAngle || absAngle - 2 * Mathf.PI > minAngle) {
			if (dAngle > Mathf.PI) {
				dAngle -= 2 * Mathf.PI;
			}
			else if (dAngle < -Mathf.PI) {
				dAngle = 2 * Mathf.PI - dAngle;
			}
			
			// A difference larger than one tick's maximum turn moves the heading by that maximum
			// toward the target, e.g. 0.02 rad with angularSpeed 1 and a 0.02 s tick; a smaller
			// one snaps straight to targetAngle.
			if (absAngle > angularSpeed * paramsProvider.Params.speedMultiplier * deltaTime) {
				endAngle = currentAngle + Mathf.Sign (dAngle) * angularSpeed * paramsProvider.Params.speedMultiplier * deltaTime;
			}
			
			if (tiltEnabled) {
				float dTiltAngle = Mathf.DeltaAngle (currentAngle * Mathf.Rad2Deg, endAngle * Mathf.Rad2Deg) * Mathf.Deg2Rad;
				tilt += dTiltAngle * deltaTime * tiltSpeed * paramsProvider.Params.speedMultiplier * 10;
			}
		}
		else {
			ReduceTilt (deltaTime);
		}

		return endAngle;
	}

	/// <summary>
	/// Moves tilt toward zero by deltaTime * tiltSpeed * multiplier per tick and sets it to 0 once
	/// within one step, e.g. 0.5 with step 0.2 goes 0.3, 0.1, 0.
	/// </summary>
	private void ReduceTilt (float deltaTime) {
		if (!tiltEnabled) {
			return;
		}
		if (Mathf.Abs (tilt) > float.Epsilon) {
			if (Mathf.Abs (tilt) > deltaTime * tiltSpeed * paramsProvider.Params.speedMultiplier) {
				tilt += (tilt > 0 ? -1 : 1) * deltaTime * tiltSpeed * paramsProvider.Params.speedMultiplier;
			}
			else {
				tilt = 0;
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.CompareTag ("Missile")) {
			// The shield absorbs exactly one missile and is then switched off.
			if (shieldActive) {
				shieldActive = false;
				shield.SetActive (false);
			}
			else {
				GameController.instance.GameOver (other.GetComponent<Missile >());
				rb2d.velocity = Vector2.zero;
				render.SetActive (false);
				trail.Stop ();
				col2d.enabled =false;
				active = false;
				if (other.CompareTag ("Missile")) {
					other.GetComponent<Missile >().Exploded ();
				}
				// The explosion is moved to where the plane was hit before it is shown.
				explostion.transform.position = transform.position;
				explostion.gameObject.SetActive (true);
				explostion.Play ();
				if (SoundController.instance.GameSoundEnabled) {
					explotionAudio.Play ();
				}
			}
		}
	}
	
	public void Reset () {
		SetDirection (Vector2.down);
		normalizedTurn = 0;
		col2d.enabled =true;
		render.SetActive (true);
		trail.Play ();
		boost.Reset ();
		shieldActive = false;
		shield.SetActive (false);
		active = true;
		explostion.Clear ();
		explostion.gameObject.SetActive (false);
	}

	public void SetDirection (Vector2 direction) {
		// Atan of y/x; for Vector2.down, -1/0 is negative infinity, giving -π/2, a heading
		// straight down.
		targetAngle = Mathf.Atan (direction.y / direction.x);
		tilt = 0;
		flip = false;
		
		// The initial velocity uses speed, not currentSpeed.
		rb2d.velocity = direction * speed;
		rb2d.rotation = targetAngle * Mathf.Rad2Deg;
	}

	public void ActivateShield () {
		if (!shieldActive) {
			shieldActive = true;
			shield.SetActive (true);
		}
	}

	public void ActivateBoost () {
		boost.Activate ();
	}

	public void SetPosition (Vector2 position) {
		rb2d.position = position;
	}

	public void SetPosition (float x, float y) {
		rb2d.position = new Vector2(x, y);
	}

	public void SetX (float x) {
		rb2d.position = new Vector2(x, rb2d.position.y);
	}

	public void SetY (float y) {
		rb2d.position = new Vector2(rb2d.position.x, y);
	}
	
	public bool Active {
		get { return active; }
	}

	public float TargetAngle {
		set { targetAngle = value; }
	}

	public int NormalizedTurn {
		set { normalizedTurn = Mathf.Clamp (value, -1, 1); }
	}

	public AudioSource EngineAudio {
		get { return engineAudio; }
	}

	public float SpeedMultiplier { get; set; }

	public bool ShieldActive {
		get { return shieldActive; }
	}

	public bool BoostActive {
		get { return boost.Active; }
	}
}
