/*
 * Multiplies the Player's SpeedMultiplier by playerBoostValue for playerBoostTime seconds,
 * counting down in a coroutine that ends with Deactivate.
 */
using System.Collections;
using UnityEngine;

public class PlayerBoost : MonoBehaviour {
	
	private Player player;

	private bool active;
	private Coroutine waitCoroutine;
	private YieldInstruction activeWait = new WaitForEndOfFrame ();

	private GameParamsProvider paramsProvider;
	
	void Awake () {
		player = GetComponent<Player >();
	}

	void Start () {
		paramsProvider = GameParamsProvider.instance;
	}
	
	public void Reset () {
		if (waitCoroutine != null) {
			StopCoroutine (waitCoroutine);
		}

		if (active) {
			Deactivate ();
		}
	}

	[ContextMenu ("Activate")]
	public void Activate () {
		active = true;
		// A second activation while active multiplies the already boosted value again and restarts
		// the timer.
		player.SpeedMultiplier *= paramsProvider.playerBoostValue;
		
		if (waitCoroutine != null) {
			StopCoroutine (waitCoroutine);
		}
		waitCoroutine =	StartCoroutine (WaitToEnd (paramsProvider.playerBoostTime));
	}

	private IEnumerator WaitToEnd (float time) {
		float endTime = Time.time + time;
		while (endTime > Time.time) {
			// Checks the end time once per frame.
			yield return activeWait;
		}
		Deactivate ();
	}
	
	[ContextMenu ("Deactivate")]
	public void Deactivate () {
		active = false;
		// Setting 1 instead of dividing clears every stacked boost at once.
		player.SpeedMultiplier = 1;
	}

	public bool Active {
		get { return active; }
	}
}
