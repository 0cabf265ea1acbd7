/*
 * Reports the fraction of numStars collected in total, e.g. 50 of 200 gives 0.25, and 100 once
 * reached.
 */
using UnityEngine;

public class TotalStarsAchievement : Achievement {
	
	[SerializeField]
	protected int numStars;
	
	public override float Check (GameState gameState) {
		if (PlayerProfile.instance.TotalStars < numStars) {
			return (float)PlayerProfile.instance.TotalStars / numStars;
		}

		Completed = true;
		return 100;
	}
}
