/*
 * Completes once a single round's score reaches numPoints; lower scores report 0.
 */
using UnityEngine;

public class RoundPointsAchievement : Achievement {
	
	[SerializeField]
	protected int numPoints;
	
	public override float Check (GameState gameState) {

		if (gameState.Score < numPoints) {
			return 0;
		}

		Completed = true;
		return 100;
	}
}
