/// <summary>
/// The two round modes. Game parameters and leaderboard ids are chosen by it.
/// </summary>
public enum GameMode {
	Normal,
	Fast
}
