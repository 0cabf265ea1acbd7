/*
 * Reports the fraction of numSpeeds collected in total, e.g. 8 of 10 gives 0.8, and 100 once
 * reached.
 */
using UnityEngine;

public class TotalSpeedsAchievement : Achievement {
	
	[SerializeField]
	private int numSpeeds;
	
	public override float Check (GameState gameState) {
		if (PlayerProfile.instance.TotalSpeedsCollected < numSpeeds) {
			return (float)PlayerProfile.instance.TotalSpeedsCollected / numSpeeds;
		}

		Completed = true;
		return 100;
	}
}
