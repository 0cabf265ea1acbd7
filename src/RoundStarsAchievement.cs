/*
 * Completes once one round collects at least numStars stars; otherwise reports 0.
 */
using UnityEngine;

public class RoundStarsAchievement : Achievement {
	
	[SerializeField]
	protected int numStars;
	
	public override float Check (GameState gameState) {

		if (gameState.StarsCollected < numStars) {
			return 0;
		}
		
		Completed = true;
		return 100;
	}
}
