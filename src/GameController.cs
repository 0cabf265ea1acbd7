using UnityEngine;

/// <summary>
/// Singleton that starts a round and ends it when the plane is hit.
/// </summary>
public class GameController : MonoBehaviour {

	public static GameController instance;

	[SerializeField]
	private Player player;

	[SerializeField]
	private MissilesManager missilesManager;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	public void StartGame (GameMode gameMode) {
		GameState gameState = GameState.instance;
		gameState.GameMode = gameMode;
		gameState.Score = 0;
		gameState.StarsCollected = 0;
		gameState.NumShieldsCollected = 0;
		gameState.NumSpeedsCollected = 0;
		player.Reset ();
		player.SetMenuSpeed (false);
		gameState.State = GameState.States.Running;
		missilesManager.StartSpawning ();
	}

	/// <summary>
	/// Called by the plane with the missile that hit it. The round goes to the profile and the
	/// achievements.
	/// </summary>
	public void GameOver (Missile missile) {
		GameState gameState = GameState.instance;
		gameState.State = GameState.States.GameOver;
		missilesManager.StopSpawning ();
		PlayerProfile.instance.UpdateScore (gameState);
		AchievementsController.instance.GameEndedHandler (gameState);
	}
}
