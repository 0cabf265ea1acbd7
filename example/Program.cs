using System;
using UnityEngine;

/// <summary>
/// Loads the scene, shows the menu, plays one Normal round steered by a held touch until a missile
/// hits the plane, and prints what the round changed. The profile stays in PlayerPrefs, so the next
/// run starts from it.
/// </summary>
public static class Program {

	public static void Main () {
		GameScene scene = GameScene.Load ();
		GameScene.Step (30);
		PlayerProfile profile = PlayerProfile.instance;
		Console.WriteLine ("Loaded profile: games played " + profile.GamesPlayed + ", best score " + profile.BestNormalScore);

		GameController.instance.StartGame (GameMode.Normal);
		Input.mousePosition = new Vector3 (700, 600);
		Input.SetMouseButton (0, true);
		int frames = 0;
		for (; GameState.instance.State == GameState.States.Running && frames < 36000; frames++) {
			EngineLoop.Step (GameScene.FrameTime);
		}
		Input.SetMouseButton (0, false);
		// The next FixedUpdate writes the saved profile to PlayerPrefs.
		EngineLoop.Step (GameScene.FrameTime);

		Console.WriteLine ("Round over after " + (frames * GameScene.FrameTime).ToString ("0.0") + " s, state " + GameState.instance.State);
		Console.WriteLine ("Games played " + profile.GamesPlayed + ", best score " + profile.BestNormalScore + ", points " + profile.Points);
		foreach (var achievement in Social.achievements.Values) {
			Console.WriteLine ("Achievement reported: " + achievement.id + " " + achievement.percentCompleted + "%");
		}
		foreach (var score in Social.scores) {
			Console.WriteLine ("Leaderboard " + score.Key + ": " + score.Value);
		}
		EngineLoop.DestroyAll ();
	}
}
