/*
 * Drives the plane's exhaust particle systems from the heading and tilt that Player passes in
 * every physics tick. Awake records each system's base angle, and each trail's emission rate and
 * local y. Every update turns the particle start rotation against the heading. While active, it
 * also shifts emission between the left and right trails by tilt and moves each trail vertically
 * by a piecewise-linear factor of its base y.
 */
using UnityEngine;

public class PlayerTrail : MonoBehaviour {
	
	public ParticleSystem trailLeft, trailRight;
	public ParticleSystem[] additionalParticleSystems;

	public float adjustment1Up;
	public float adjustment1Down;
	
	public float adjustment2Up;
	public float adjustment2Down;
	
	public float adjustment3Up;
	public float adjustment3Down;
	
	public float adjustment4Up;
	public float adjustment4Down;
	
	private float leftBaseAngle, rightBaseAngle;
	public float[] additionalSystemsBaseAngle;

	public float emissionRateAdjustment = 0.5f;
	private float leftBaseEmissionRate, rightBaseEmissionRate;

	private float leftBaseY, rightBaseY;

	public bool active = true;

	void Awake () {
		leftBaseAngle = trailLeft.transform.eulerAngles.z * Mathf.Deg2Rad;
		rightBaseAngle = trailRight.transform.eulerAngles.z * Mathf.Deg2Rad;

		leftBaseEmissionRate = trailLeft.emissionRate;
		rightBaseEmissionRate = trailRight.emissionRate;

		leftBaseY = trailLeft.transform.localPosition.y;
		rightBaseY = trailRight.transform.localPosition.y;

		additionalSystemsBaseAngle = new float[additionalParticleSystems.Length];
		
		for (int i = 0; i < additionalParticleSystems.Length; i++) {
			additionalSystemsBaseAngle[i] = additionalParticleSystems[i].transform.eulerAngles.z * Mathf.Deg2Rad;
		}
	}

	public void UpdateTrail (float endAngle, float tilt, bool flip) {
		// startRotation is in radians here; subtracting endAngle offsets each system's base angle
		// by the heading.
		trailLeft.startRotation = -endAngle + leftBaseAngle;
		trailRight.startRotation = -endAngle + rightBaseAngle;
		
		for (int i = 0; i < additionalParticleSystems.Length; i++) {
			additionalParticleSystems[i].startRotation = -endAngle + additionalSystemsBaseAngle[i];
		}

		if (!active) {
			return;
		}

		// Tilt moves emission from one side to the other, e.g. tilt 0.4 with adjustment 0.5 gives
		// 0.8 times the base rate on the left and 1.2 on the right.
		trailLeft.emissionRate = leftBaseEmissionRate * (1 - tilt * emissionRateAdjustment);
		trailRight.emissionRate = rightBaseEmissionRate * (1 + tilt * emissionRateAdjustment);

		float absTilt = Mathf.Abs (tilt);

		// flip selects which side uses the Up adjustments; the right trail always gets the
		// opposite of the left.
		trailLeft.transform.localPosition = new Vector3(trailLeft.transform.localPosition.x, leftBaseY * GetPositionAdjustment (absTilt, flip), trailLeft.transform.localPosition.z);
		trailRight.transform.localPosition = new Vector3(trailRight.transform.localPosition.x, rightBaseY * GetPositionAdjustment (absTilt, !flip), trailRight.transform.localPosition.z);
	}
		
	private float GetPositionAdjustment (float tilt, bool up) {

		// Dividing by leftBaseY turns each adjustment into a factor, so for the left trail the
		// resulting y equals the adjustment value itself; the right trail's y is rightBaseY scaled
		// by the same factor.
		float baseDivider = 1 / leftBaseY;

		float baseValue = 1;
		
		float adjustment1 = (up ? adjustment1Up : adjustment1Down) * baseDivider;
		float adjustment2 = (up ? adjustment2Up : adjustment2Down) * baseDivider;
		float adjustment3 = (up ? adjustment3Up : adjustment3Down) * baseDivider;
		float adjustment4 = (up ? adjustment4Up : adjustment4Down) * baseDivider;

		// Tilt above 0.9 returns the fourth adjustment; tilt at or below 0.1 keeps the base
		// position.
		if (tilt > 0.9f) {
			return adjustment4;
		}
		
		float minValue, maxValue, minTilt, maxTilt;

		if (tilt > 0.7f) {
			minValue = adjustment3;
			maxValue = adjustment4;
			minTilt = 0.6f;
			maxTilt = 0.9f;
		}
		else if (tilt > 0.5f) {
			minValue = adjustment2;
			maxValue = adjustment3;
			minTilt = 0.4f;
			maxTilt = 0.6f;
		}
		else if (tilt > 0.3f) {
			minValue = adjustment1;
			maxValue = adjustment2;
			minTilt = 0.2f;
			maxTilt = 0.4f;
		}
		else if (tilt > 0.1f) {
			minValue = baseValue;
			maxValue = adjustment1;
			minTilt = 0f;
			maxTilt = 0.2f;
		}
		else {
			return baseValue;
		}

		float diff = maxValue - minValue;
		float multiplier = 1 / (maxTilt - minTilt);
		float add = -multiplier * minTilt;

		// Interpolates using (tilt - minTilt) / (maxTilt - minTilt), e.g. tilt 0.35 in the 0.2 to
		// 0.4 band gives 0.75, so the result is adjustment1 plus 0.75 of the way to adjustment2.
		return diff * (multiplier * tilt + add) + minValue;
	}

	public void Stop () {
		trailLeft.Stop ();
		trailRight.Stop ();
		
		for (int i = 0; i < additionalParticleSystems.Length; i++) {
			additionalParticleSystems[i].Stop ();
		}
	}

	public void Play () {
		trailLeft.Play ();
		trailRight.Play ();
		
		for (int i = 0; i < additionalParticleSystems.Length; i++) {
			additionalParticleSystems[i].Play ();
		}
	}
}
