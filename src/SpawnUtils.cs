/*
 * Places objects at a random point around a target, using a random angle in degrees and a random
 * distance from distanceRange. The angle is drawn from one range or from several, and the result
 * is converted to an offset on the XY plane. Some overloads move a Transform, some return the
 * position through out, and one returns the vector. Every overload that chooses the angle also
 * returns it to the caller.
 */
using UnityEngine;

public class SpawnUtils {

	public static float RandomizePosition (Transform transform, Vector3 targetPosition, FloatRange distanceRange, FloatRange angleRange) {
		float spawnAngle = RandomizeAngle (angleRange);
		RandomizePosition (transform, targetPosition, distanceRange, spawnAngle);
		return spawnAngle;
	}

	public static float RandomizePosition (Transform transform, Vector3 targetPosition, FloatRange distanceRange, FloatRange[] angleRanges) {
		float spawnAngle = RandomizeAngle (angleRanges);
		RandomizePosition (transform, targetPosition, distanceRange, spawnAngle);
		return spawnAngle;
	}

	public static void RandomizePosition (Transform transform, Vector3 targetPosition, FloatRange distanceRange, float spawnAngle) {
		transform.position = RandomizePosition (targetPosition, distanceRange, spawnAngle);
	}

	public static Vector3 RandomizePosition (Vector3 targetPosition, FloatRange distanceRange, float spawnAngle) {
		float spawnDistance = Random.Range (distanceRange.min, distanceRange.max);
		// The offset has z 0, e.g. angle 90 and distance 5 give (0, 5, 0) added to the target.
		Vector3 addVector = new Vector3(spawnDistance * Mathf.Cos(spawnAngle * Mathf.Deg2Rad), spawnDistance * Mathf.Sin(spawnAngle * Mathf.Deg2Rad));
		return targetPosition + addVector;
	}

	public static float RandomizePosition (out Vector3 outPosition, Vector3 targetPosition, FloatRange distanceRange, FloatRange angleRange) {
		float spawnAngle = RandomizeAngle (angleRange);
		outPosition = RandomizePosition (targetPosition, distanceRange, spawnAngle);
		return spawnAngle;
	}

	public static float RandomizePosition (out Vector3 outPosition, Vector3 targetPosition, FloatRange distanceRange, FloatRange[] angleRanges) {
		float spawnAngle = RandomizeAngle (angleRanges);
		outPosition = RandomizePosition (targetPosition, distanceRange, spawnAngle);
		return spawnAngle;
	}

	public static float RandomizeAngle (FloatRange angleRange) {
		return Random.Range (angleRange.min, angleRange.max);
	}

	/// <summary>
	/// With several ranges, each is chosen in proportion to its Spread(). For example, with spreads
	/// 30 and 10, a draw of 35 skips the first range and returns the second range's min plus 5.
	/// </summary>
	public static float RandomizeAngle (FloatRange[] angleRanges) {
		if (angleRanges.Length == 1) {
			return RandomizeAngle (angleRanges[0]);
		}
		else if (angleRanges.Length > 1) {
			float totalSpread = 0;
			for (int i = 0; i < angleRanges.Length; i++) {
				totalSpread += angleRanges[i].Spread ();
			}
			float randomSpread = Random.Range (0, totalSpread);
			for (int i = 0; i < angleRanges.Length; i++) {
				if (randomSpread < angleRanges[i].Spread()) {
					return angleRanges[i].min + randomSpread;
				}
				randomSpread -= angleRanges[i].Spread ();
			}
		}

		// An empty array yields angle 0.
		return 0;
	}
}
