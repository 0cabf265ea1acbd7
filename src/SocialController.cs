/*
 * Singleton that signs in once in Start, passes every sign-in result to LoginChangedListeners, and
 * reports scores to one of two leaderboard ids chosen by game mode.
 */
using System;
using UnityEngine;

/// <summary>
/// Singleton for the social platform: signs in at start and reports leaderboard scores.
/// </summary>
public class SocialController : MonoBehaviour {

	public delegate void OnLoginChanged (bool loggedIn);

	public static event OnLoginChanged LoginChangedListeners;
	public static SocialController instance;

	[SerializeField]
	private string normalLeaderboardId, fastLeaderboardId;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}
	}

	void Start () {
		Login (null);
	}

	private void Login (Action loggedIn) {
		// Listeners hear failures as well as successes, but the loggedIn action runs only on
		// success. So LoginAndShowAchievements opens the achievements UI only after a successful
		// sign-in.
		Social.localUser.Authenticate ((bool success) => {
			if (LoginChangedListeners != null) {
				LoginChangedListeners (success);
			}
			if (success && loggedIn != null) {
				loggedIn ();
			}
		});
	}

	public void LoginAndShowAchievements () {
		Login (Social.ShowAchievementsUI);
	}

	public void SubmitScore (int score, string message, GameMode gameMode, Action<bool> callback) {
		Debug.Log ("Submitting score " + score + " " + message);
		// Any mode other than Fast reports to normalLeaderboardId.
		Social.ReportScore (score, gameMode == GameMode.Fast ? fastLeaderboardId : normalLeaderboardId, callback);
	}

	public bool LoggedIn {
		get { return Social.localUser.authenticated; }
	}
}
