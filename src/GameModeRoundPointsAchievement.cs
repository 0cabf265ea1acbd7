/*
 * Completes only when a round in the configured game mode scores at least numPoints; any other
 * result reports 0.
 */
using UnityEngine;

public class GameModeRoundPointsAchievement : Achievement {
	
	[SerializeField]
	private GameMode gameMode;
	
	[SerializeField]
	private int numPoints;

	public override float Check (GameState gameState) {
		if (gameState.GameMode != gameMode) {
			return 0;
		}

		if (gameState.Score < numPoints) {
			return 0;
		}

		Completed = true;
		return 100;
	}
}
