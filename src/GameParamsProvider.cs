using UnityEngine;

/// <summary>
/// Singleton with the boost settings and one set of game parameters for each game mode.
/// </summary>
public class GameParamsProvider : MonoBehaviour {

	[System.Serializable]
	public class GameParams {
		public float speedMultiplier = 1;
		public float missilesDistanceMultiplier = 1;
	}

	public static GameParamsProvider instance;

	public float playerBoostValue = 1.5f;
	public float playerBoostTime = 3;

	[SerializeField]
	private GameParams normalParams = new GameParams ();

	[SerializeField]
	private GameParams fastParams = new GameParams ();

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// The parameters of the current game mode.
	/// </summary>
	public GameParams Params {
		get { return GameState.instance.GameMode == GameMode.Fast ? fastParams : normalParams; }
	}
}
