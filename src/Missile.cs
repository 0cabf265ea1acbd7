using UnityEngine;

/// <summary>
/// Flies along its heading and turns toward its target by at most turnRate degrees a second. Its
/// object carries a collider and the "Missile" tag.
/// </summary>
public class Missile : MonoBehaviour {

	public float speed = 6;

	[Tooltip ("Degrees per second")]
	public float turnRate = 90;

	private Rigidbody2D rb2d;
	private Transform target;
	private float angle;

	void Awake () {
		rb2d = GetComponent<Rigidbody2D> ();
	}

	public void Reset (Transform target) {
		this.target = target;
	}

	/// <summary>
	/// Sets the heading, in radians.
	/// </summary>
	public void SetAngle (float angle) {
		this.angle = angle;
		Move ();
	}

	void FixedUpdate () {
		if (target != null) {
			Vector3 toTarget = target.position - transform.position;
			float turn = Mathf.DeltaAngle (angle * Mathf.Rad2Deg, Mathf.Atan2 (toTarget.y, toTarget.x) * Mathf.Rad2Deg);
			float maxTurn = turnRate * Time.fixedDeltaTime;
			angle += Mathf.Clamp (turn, -maxTurn, maxTurn) * Mathf.Deg2Rad;
		}
		Move ();
	}

	private void Move () {
		rb2d.rotation = angle * Mathf.Rad2Deg;
		rb2d.velocity = new Vector2 (Mathf.Cos (angle), Mathf.Sin (angle)) * speed;
	}

	/// <summary>
	/// Puts the missile away, inactive, so that its pool hands it out again.
	/// </summary>
	public void Exploded () {
		gameObject.SetActive (false);
	}
}
