/*
 * Reports the fraction of gamesPlayed reached, e.g. 3 of 10 gives 0.3, and 100 at the target.
 */
using UnityEngine;

public class GamesPlayedAchievement : Achievement {
	
	[SerializeField]
	private int gamesPlayed;
	
	public override float Check (GameState gameState) {
		if (PlayerProfile.instance.GamesPlayed < gamesPlayed) {
			return (float)PlayerProfile.instance.GamesPlayed / gamesPlayed;
		}

		Completed = true;
		return 100;
	}
}
