/*
 * Reports the fraction of numShields collected in total, e.g. 5 of 20 gives 0.25, and 100 once
 * reached.
 */
using UnityEngine;

public class TotalShieldsAchievement : Achievement {
	
	[SerializeField]
	private int numShields;
	
	public override float Check (GameState gameState) {
		if (PlayerProfile.instance.TotalShieldsCollected < numShields) {
			return (float)PlayerProfile.instance.TotalShieldsCollected / numShields;
		}

		Completed = true;
		return 100;
	}
}
