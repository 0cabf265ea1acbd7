using UnityEngine;

/// <summary>
/// Base for achievements. Id is the googlePlayId, which is used as the dictionary key and when
/// reporting.
/// </summary>
public abstract class Achievement : MonoBehaviour {
	
	[SerializeField]
	protected string googlePlayId, iOSId;

	public bool Completed { get; set; }

	public string Id {
		get { return googlePlayId; }
	}

	protected virtual void Awake () {
		Completed = false;
	}

	/// <summary>
	/// Checks passed complete state.
	/// </summary>
	/// <returns>The normalized progress in case of not completed is the achievement, 0 if not achieved, 100 if fully completed.</returns>
	/// <param name="gameState">Game state.</param>
	public abstract float Check (GameState gameState);
}
