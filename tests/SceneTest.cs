using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs, an empty cloud and a fresh platform, and loads the
/// example's scene the way the game starts.
/// </summary>
public abstract class SceneTest : IDisposable {
	protected const string ProfilePassCode = "PROFILE_PASSCODE_PLACEHOLDER";
	protected const string CloudPassCode = "CLOUD_PASSCODE_PLACEHOLDER";

	protected GameScene scene;

	protected SceneTest () {
		PlayerPrefs.path = Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".json");
		Social.signInWorks = true;
		Social.localUser = new LocalUser ();
		Social.achievements.Clear ();
		Social.scores.Clear ();
		Social.achievementsShown = 0;
		SavedGames.CloudStorage.Delete ();
		Input.SetMouseButton (0, false);
		UnityEngine.Random.InitState (1);
	}

	/// <summary>
	/// Loads the scene and runs its first frame. A scene loaded before is unloaded first, and the
	/// static events are emptied as a new run of the game starts with them empty.
	/// </summary>
	protected void Start () {
		EngineLoop.DestroyAll ();
		foreach (Type type in typeof (Player).Assembly.GetTypes ()) {
			foreach (FieldInfo field in type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (typeof (Delegate).IsAssignableFrom (field.FieldType)) {
					field.SetValue (null, null);
				}
			}
		}
		scene = GameScene.Load ();
		GameScene.Step (1);
	}

	private string savedProfile;
	private byte[] savedCloud;

	/// <summary>
	/// Before a call that saves: the profile is uploaded to the cloud by the call and written to
	/// PlayerPrefs in the next FixedUpdate. WaitForSave steps that frame and checks both.
	/// </summary>
	protected void ExpectSave () {
		savedProfile = PlayerPrefs.GetString ("profile");
		savedCloud = SavedGames.CloudStorage.Read ();
	}

	protected void WaitForSave () {
		GameScene.Step (1);
		Assert.NotEqual (savedProfile, PlayerPrefs.GetString ("profile"));
		Assert.True (SavedGames.CloudStorage.Read () != savedCloud);
	}

	protected static object Get (object target, string field) {
		return target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue (target);
	}

	protected static void StoreProfile (string json) {
		PlayerPrefs.SetString ("profile", Encryption.EncryptionHelper.Encrypt (json, ProfilePassCode));
	}

	public void Dispose () {
		EngineLoop.DestroyAll ();
		File.Delete (PlayerPrefs.path);
	}
}
