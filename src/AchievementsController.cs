/*
 * Mirrors the platform's achievements onto the serialized Achievement components and reports
 * progress when a game ends. Awake keeps the first instance as the static singleton and indexes
 * the components by Id. On login, either already true at Start or signalled later through
 * SocialController's listener, it loads the platform achievements and marks the completed ones as
 * Completed locally. GameEndedHandler checks only achievements not yet Completed, so a finished
 * one is skipped on later games.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class AchievementsController : MonoBehaviour {

	public static AchievementsController instance;

	[SerializeField]
	private Achievement[] achievements;

	private Dictionary<string, Achievement> achievementsDictionary;

	void Awake () {
		if (instance == null) {
			instance = this;
		}
		else if (instance != this) {
			Destroy (gameObject);
		}

		achievementsDictionary = new Dictionary<string, Achievement> ();
		for (int i = 0; i < achievements.Length; i++) {
			// A later entry with the same Id overwrites an earlier one in the dictionary, though
			// both stay in the array that GameEndedHandler walks.
			achievementsDictionary[achievements[i].Id] = achievements[i];
		}
	}

	void Start () {
		if (SocialController.instance.LoggedIn) {
			LoginChangedHandler (true);
		}
		
		SocialController.LoginChangedListeners += LoginChangedHandler;
	}

	void OnDestroy () {
		SocialController.LoginChangedListeners -= LoginChangedHandler;
	}
	
	private void LoginChangedHandler (bool loggedIn) {
		if (loggedIn) {
			Social.LoadAchievements (AchievementsLoaded);
		}
	}

	private void AchievementsLoaded (IAchievement[] achievements) {
		if (achievements.Length > 0) {
			Debug.Log("Got " + achievements.Length + " achievement instances");
			string myAchievements = "My achievements:\n";
			foreach(IAchievement achievement in achievements) {
				if (achievement.completed) {
					// A completed platform id with no matching local component is logged and
					// ignored.
					if (!achievementsDictionary.ContainsKey (achievement.id)) {
						Debug.LogError ("No achievement with id: " + achievement.id);
					}
					else {
						achievementsDictionary[achievement.id].Completed = true;
					}
				}
				myAchievements += "\t" + achievement.id + " " + achievement.percentCompleted + " " + achievement.completed + " " + achievement.lastReportedDate + "\n";
			}
			Debug.Log(myAchievements);
		}
		else {
			Debug.Log("No achievements returned");
		}
	}

	/// <summary>
	/// When logged out, the login request is handed to SocialController, which also opens the UI
	/// afterwards; otherwise the UI opens at once.
	/// </summary>
	public void ShowAchievements () {
		if (!SocialController.instance.LoggedIn) {
			SocialController.instance.LoginAndShowAchievements ();
			return;
		}
		Social.ShowAchievementsUI ();
	}

	public void GameEndedHandler (GameState gameState) {
		for (int i = 0; i < achievements.Length; i++) {
		
			if (achievements[i].Completed) {
				continue;
			}
			
			Achievement achievement = achievements[i];
		
			float progress = achievement.Check (gameState);
			// A progress of 0 reports nothing.
			if (progress > 0) {
				Debug.Log ("Achievement: " + achievement.gameObject.name + ", progress: " + progress);
				// Scales fractional progress (0 to 1) to a percentage. A completed check already
				// returns 100, which is reported as is.
				if (progress < 100) {
					progress *= 100;
				}
				// The callback captures achievement, which is declared inside the loop body, so
				// each callback logs its own achievement.
				Social.ReportProgress(achievement.Id, progress, (bool success) => {
					if (success) {
						Debug.Log("Reported achievement: " + achievement.gameObject.name + " (id: " + achievement.Id + ")");
					}
					else {
						Debug.Log("Error reporting achievement: " + achievement.gameObject.name + " (id: " + achievement.Id + ")");
					}
				});
			}
		}
	}
}
