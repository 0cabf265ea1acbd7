/*
 * Tests how finished rounds, sign-in and stored profile counters drive achievement progress, using
 * the fake platform and fresh scene that SceneTest sets up. Each test seeds the platform or
 * profile, starts the scene, then ends rounds or calls Check directly and asserts reported
 * percentages or Completed flags.
 */
using System;
using UnityEngine;
using Xunit;

public class SocialTests : SceneTest {

	/// <summary>
	/// Signs in before reporting, so the seeded progress is on the platform before Start loads the
	/// scene.
	/// </summary>
	private static void Seed (string id, double progress) {
		Social.localUser.Authenticate (success => { });
		Social.ReportProgress (id, progress, success => { });
	}

	[Fact]
	public void AfterARoundReachedAchievementsCompleteAndPartialOnesReportTheirFraction () {
		Start ();
		GameState.instance.Score = 60;
		ExpectSave ();
		GameController.instance.GameOver (null);
		WaitForSave ();
		Assert.Equal (100, Social.achievements["round-points"].percentCompleted);
		Assert.Equal (10, Social.achievements["games-played"].percentCompleted, 3);
		Assert.False (Social.achievements.ContainsKey ("round-stars"));

		// A completed achievement is not checked again.
		Social.achievements.Clear ();
		// Clearing the platform's record leaves only the second round's reports to inspect.
		ExpectSave ();
		GameController.instance.GameOver (null);
		WaitForSave ();
		Assert.False (Social.achievements.ContainsKey ("round-points"));
		Assert.Equal (20, Social.achievements["games-played"].percentCompleted, 3);
	}

	[Fact]
	public void LoginMarksThePlatformsCompletedAchievementsAndSkipsUnknownIds () {
		Seed ("round-stars", 100);
		Seed ("total-stars", 50);
		Seed ("unknown", 100);
		Start ();
		// The entry seeded at 100 is marked completed and the one at 50 is not; the unknown id is
		// skipped without error.
		Assert.True (scene.achievements[3].Completed);
		Assert.False (scene.achievements[7].Completed);
	}

	[Fact]
	public void ShowAchievementsSignsInFirstWhenSignedOut () {
		Social.signInWorks = false;
		Start ();
		Assert.False (SocialController.instance.LoggedIn);
		Social.signInWorks = true;
		AchievementsController.instance.ShowAchievements ();
		Assert.True (SocialController.instance.LoggedIn);
		Assert.Equal (1, Social.achievementsShown);
	}

	[Fact]
	public void EachAchievementCompletesAtItsThresholdAndNotBelowIt () {
		StoreProfile ("{\"gamesPlayed\":3,\"sDaysPlayed\":2,\"tShields\":4,\"tSpeeds\":5,\"tStars\":6,\"unlockedPlanes\":[0,1]}");
		Start ();
		GameState state = GameState.instance;
		state.GameMode = GameMode.Fast;
		state.Score = 50;
		state.StarsCollected = 7;
		string[] fields = { "gamesPlayed", "numPoints", "numPoints", "numStars", "days", "numShields", "numSpeeds", "numStars", "unlockedPlanes" };
		int[] thresholds = { 3, 50, 50, 7, 2, 4, 5, 6, 2 };
		// Counters give a fraction short of the threshold: gamesPlayed 3 against 4 gives 0.75, and
		// tSpeeds 5 against 6 gives 5/6. Round points give 0 when short.
		float[] below = { 0.75f, 0, 0, 0, 0, 0.8f, 5 / 6f, 6 / 7f, 2 / 3f };
		for (int i = 0; i < fields.Length; i++) {
			Achievement achievement = scene.achievements[i];
			GameScene.Set (achievement, fields[i], thresholds[i] + 1);
			Assert.Equal (below[i], achievement.Check (state), 4);
			Assert.False (achievement.Completed);
			GameScene.Set (achievement, fields[i], thresholds[i]);
			Assert.Equal (100, achievement.Check (state));
			Assert.True (achievement.Completed, fields[i]);
		}
		// The mode achievement counts only rounds of its mode.
		state.GameMode = GameMode.Normal;
		// Index 2 is the mode achievement.
		Assert.Equal (0, scene.achievements[2].Check (state));
	}
}
