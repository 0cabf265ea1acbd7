using UnityEngine;

/// <summary>
/// Singleton holding the game's state and the current round: its mode, score and pickups. Start is
/// the menu.
/// </summary>
public class GameState : MonoBehaviour {

	public enum States { Start, Running, GameOver }

	public delegate void OnStateChanged (States state);

	public static event OnStateChanged StateChangedListeners;
	public static GameState instance;

	private States state = States.Start;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public States State {
		get { return state; }
		set {
			state = value;
			if (StateChangedListeners != null) {
				StateChangedListeners (state);
			}
		}
	}

	public GameMode GameMode { get; set; }

	public int Score { get; set; }

	public int StarsCollected { get; set; }

	public int NumShieldsCollected { get; set; }

	public int NumSpeedsCollected { get; set; }
}
