/*
 * Spins the object about its z axis at rotationSpeed degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public float rotationSpeed = 1;

	void Update () {
		transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y,
		                                     transform.eulerAngles.z + rotationSpeed * Time.deltaTime);
	}
}
