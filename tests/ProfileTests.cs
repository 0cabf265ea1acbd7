/*
 * Checks the player's saved progress across runs: rounds recorded through
 * PlayerProfile.UpdateScore must survive encrypted storage in PlayerPrefs, a backup copy, an
 * encrypted cloud save and the merge of local and cloud data. Restart reads PlayerPrefs again and
 * starts the scene anew, acting as a new run of the game. StoreProfile and StoreCloud plant data
 * before Start, so the profile built at start can be checked against it. Leaderboard submission,
 * the plane shop, coins, the day streak and a profile that fails to decrypt are checked the same
 * way.
 */
using System;
using System.Globalization;
using System.Text;
using Encryption;
using UnityEngine;
using Xunit;

public class ProfileTests : SceneTest {

	private static PlayerProfile Profile {
		get { return PlayerProfile.instance; }
	}

	/// <summary>A new run of the game: PlayerPrefs are read again from their file.</summary>
	private void Restart () {
		// The self-assignment is kept for the setter, which reads the stored values again; Start
		// then builds the scene on them.
		PlayerPrefs.path = PlayerPrefs.path;
		Start ();
	}

	/// <summary>
	/// Shields and speeds are fixed at 1 and 2 so that their totals can be checked. The update
	/// saves the profile, so the call sits between ExpectSave and WaitForSave; the result tells
	/// whether the score was a new best.
	/// </summary>
	private bool RecordRound (GameMode mode, int score, int stars = 0) {
		GameState state = GameState.instance;
		state.GameMode = mode;
		state.Score = score;
		state.StarsCollected = stars;
		state.NumShieldsCollected = 1;
		state.NumSpeedsCollected = 2;
		ExpectSave ();
		bool best = Profile.UpdateScore (state);
		WaitForSave ();
		return best;
	}

	/// <summary>
	/// Encrypts with the cloud passcode and encodes the text as UTF-8 bytes; Cloud reverses both
	/// steps and parses the JSON.
	/// </summary>
	private static void StoreCloud (string json) {
		SavedGames.CloudStorage.Write (Encoding.UTF8.GetBytes (EncryptionHelper.Encrypt (json, CloudPassCode)));
	}

	private static SimpleJSON.JSONNode Cloud () {
		return SimpleJSON.JSON.Parse (EncryptionHelper.Decrypt (Encoding.UTF8.GetString (SavedGames.CloudStorage.Read ()), CloudPassCode));
	}

	[Fact]
	public void ARecordedRoundIsSavedEncryptedAndLoadedAtTheNextStart () {
		Start ();
		// 120 sets the best, the points and 3 stars; the round of 100 is no best but still adds
		// points, so after Restart points read 220 and games played 2. The stored text lacks the
		// field name in plain form because it is encrypted.
		Assert.True (RecordRound (GameMode.Normal, 120, 3));
		Assert.Equal (new [] { 120, 120, 3, 1, 2, 1, 1 }, new [] { Profile.BestNormalScore, Profile.Points, Profile.TotalStars,
			Profile.TotalShieldsCollected, Profile.TotalSpeedsCollected, Profile.GamesPlayed, Profile.SubsequentDaysPlayed });
		Assert.False (RecordRound (GameMode.Normal, 100));
		string stored = PlayerPrefs.GetString ("profile");
		Assert.DoesNotContain ("bestScore", stored);

		Restart ();
		Assert.Equal (new [] { 120, 220, 2 }, new [] { Profile.BestNormalScore, Profile.Points, Profile.GamesPlayed });
	}

	[Fact]
	public void TheBackupIsRestoredAtStart () {
		// Signed out, so that no cloud copy restores the profile instead.
		Social.signInWorks = false;
		Start ();
		RecordRound (GameMode.Fast, 80);
		// The first start that finds a profile backs it up.
		Restart ();
		// With the main profile deleted and saved, the next start can only restore from the
		// backup, which carries the Fast best of 80.
		PlayerPrefs.DeleteKey ("profile");
		PlayerPrefs.Save ();
		Restart ();
		Assert.Equal (new [] { 80, 80, 1 }, new [] { Profile.BestFastScore, Profile.Points, Profile.GamesPlayed });
	}

	[Fact]
	public void TheCloudSaveIsUploadedMergedAndDeleted () {
		Start ();
		RecordRound (GameMode.Normal, 40);
		// An empty cloud gets the local progress at login.
		SavedGames.CloudStorage.Delete ();
		Restart ();
		Assert.Equal (40, Cloud ()["points"].AsInt);

		// A cloud copy behind the local one is merged and the merge uploaded.
		StoreCloud ("{\"bestFastScore\":90,\"a1\":0,\"a2\":0}");
		// Login reads the planted copy: its Fast best of 90 joins the local 40 points, and both go
		// back to the cloud.
		SocialController.instance.LoginAndShowAchievements ();
		Assert.Equal (90, Profile.BestFastScore);
		Assert.Equal (new [] { 90, 40 }, new [] { Cloud ()["bestFastScore"].AsInt, Cloud ()["points"].AsInt });

		Profile.DeleteCloudSave ();
		Assert.Empty (SavedGames.CloudStorage.Read ());
	}

	[Fact]
	public void JoinTakesProgressFromTheSideWithMoreActionsAndTheLargerCounters () {
		// The two copies differ in each field: the cloud gives points (700) and sDaysPlayed (1),
		// gamesPlayed and tStars take the larger side (5 and 20), and the unlocked planes join to
		// 0, 1 and 2, three in all.
		StoreProfile ("{\"points\":100,\"gamesPlayed\":5,\"tStars\":9,\"unlockedPlanes\":[0,1],\"sDaysPlayed\":4,\"r\":2,\"a1\":10,\"a2\":0}");
		StoreCloud ("{\"points\":700,\"gamesPlayed\":3,\"tStars\":20,\"unlockedPlanes\":[0,2],\"sDaysPlayed\":1,\"r\":0,\"a1\":11,\"a2\":0}");
		Start ();
		Assert.Equal (new [] { 700, 5, 20, 3, 1 }, new [] { Profile.Points, Profile.GamesPlayed, Profile.TotalStars,
			Profile.NumUnlockedPlanes, Profile.SubsequentDaysPlayed });
		Assert.True (Profile.AdsRemoved);
		Assert.True (scene.planes.planes[1].available && scene.planes.planes[2].available);

		// A tie keeps the local values.
		StoreCloud ("{\"points\":5,\"sDaysPlayed\":9,\"a1\":11,\"a2\":0}");
		// Neither the 5 points nor the 9 days replace the local 700 and 1.
		SocialController.instance.LoginAndShowAchievements ();
		Assert.Equal (new [] { 700, 1 }, new [] { Profile.Points, Profile.SubsequentDaysPlayed });
	}

	[Fact]
	public void ABeatenScoreIsSubmittedAndAnUnconfirmedOneIsSubmittedAgainAtLogin () {
		Start ();
		// Signed in, the best goes to its leaderboard at once and the flag of 1 marks it as
		// confirmed.
		RecordRound (GameMode.Normal, 50);
		Assert.Equal (50, Social.scores["normal-leaderboard"]);
		Assert.Equal (1, PlayerPrefs.GetInt ("scoreUploaded"));

		Social.signInWorks = false;
		Restart ();
		// Signed out, the Fast best of 70 is kept with its flag at 0; the next successful login
		// submits it.
		RecordRound (GameMode.Fast, 70);
		Assert.Equal (0, PlayerPrefs.GetInt ("fastScoreUploaded"));
		Social.signInWorks = true;
		SocialController.instance.LoginAndShowAchievements ();
		Assert.Equal (70, Social.scores["fast-leaderboard"]);
	}

	[Fact]
	public void TheShopSellsAPlaneForItsPointsAndResetRelocks () {
		Start ();
		// 600 points less the plane's price leave 100, so plane 1 costs 500.
		Profile.AddCoins (600);
		PlaneShopItem item = scene.planes.planes[1];
		Assert.True (scene.planes.BuyPlane (1));
		Assert.Equal (100, Profile.Points);
		Assert.Equal (2, Profile.NumUnlockedPlanes);
		Assert.True (item.available);
		Assert.True (((GameObject)Get (item, "unlockedView")).activeSelf);
		Assert.False (((GameObject)Get (item, "lockedView")).activeSelf);

		// Every plane but the first is locked again.
		scene.planes.Reset ();
		Assert.Equal (new [] { true, false, false, false }, Array.ConvertAll (scene.planes.planes, plane => plane.available));
	}

	[Fact]
	public void BuyPlaneRefusesABadIdAnOwnedPlaneTooFewPointsAndAPriceOffTheTable () {
		Start ();
		Profile.AddCoins (400);
		// With 400 points: -1 and 4 lie outside the four planes, plane 0 is owned and plane 1
		// costs 500. Lowering the item's price to 300 still fails, so the item's price field alone
		// does not allow a sale, and no point is spent.
		Assert.False (scene.planes.BuyPlane (-1));
		Assert.False (scene.planes.BuyPlane (4));
		Assert.False (scene.planes.BuyPlane (0));
		Assert.False (scene.planes.BuyPlane (1));
		scene.planes.planes[1].price = 300;
		Assert.False (scene.planes.BuyPlane (1));
		Assert.Equal (400, Profile.Points);
		Assert.False (scene.planes.planes[1].available);
	}

	[Fact]
	public void CoinsAdsRemovedAndTheSelectedPlaneAreRecorded () {
		Start ();
		Profile.AddCoins (250);
		// The negative amount leaves the points at 250, as the assert below shows.
		Profile.AddCoins (-50);
		ExpectSave ();
		Profile.SetAdsRemoved (true);
		Profile.SetSelectedPlane (2);
		WaitForSave ();
		Assert.Equal (250, Profile.Points);
		Assert.True (Profile.AdsRemoved);
		Assert.Equal (2, Profile.PlaneId);
	}

	[Fact]
	public void TheDayStreakGrowsOnTheNextDayStaysOnTheSameDayAndRestartsAfterAGap () {
		int[] expected = { 2, 3, 1 };
		int[] daysAgo = { 0, 1, 3 };
		Social.signInWorks = false;
		// Each pass plants a streak of 2 whose last day is today, yesterday or three days ago; a
		// round then gives 2, 3 and 1.
		for (int i = 0; i < daysAgo.Length; i++) {
			StoreProfile ("{\"sDaysPlayed\":2,\"YGD\":\"" + DateTime.Now.AddDays (-daysAgo[i]).ToShortDateString () + "\"}");
			Start ();
			RecordRound (GameMode.Normal, 1);
			Assert.Equal (expected[i], Profile.SubsequentDaysPlayed);
		}

		// A stored date reads the same under another culture, and an older date written in the
		// device's culture is read in that culture.
		string[][] dates = { new [] { "yyyy-MM-dd", "", "th-TH" }, new [] { "d", "de-DE", "de-DE" } };
		foreach (string[] date in dates) {
			StoreProfile ("{\"sDaysPlayed\":2,\"YGD\":\"" + DateTime.Now.AddDays (-1).ToString (date[0], new CultureInfo (date[1])) + "\"}");
			Start ();
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo (date[2]);
			// The culture is restored in finally, so a failed round does not leave th-TH or de-DE
			// set for later code.
			try {
				RecordRound (GameMode.Normal, 1);
			}
			finally {
				CultureInfo.CurrentCulture = culture;
			}
			Assert.Equal (3, Profile.SubsequentDaysPlayed);
		}
	}

	[Fact]
	public void AStoredProfileThatFailsToDecryptStartsFromDefaults () {
		// Encrypted under another passcode, the stored profile cannot be read, and the defaults
		// show: no games played and one unlocked plane.
		PlayerPrefs.SetString ("profile", EncryptionHelper.Encrypt ("{\"gamesPlayed\":7}", "another passcode"));
		Start ();
		Assert.Equal (0, Profile.GamesPlayed);
		Assert.Equal (1, Profile.NumUnlockedPlanes);
	}
}
