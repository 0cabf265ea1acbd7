/*
 * Completes when PlayerProfile.SubsequentDaysPlayed reaches days; below that it reports 0, not
 * partial progress.
 */
using UnityEngine;

public class SubsequentDaysPlayedAchievement : Achievement {
	
	[SerializeField]
	protected int days;

	public override float Check (GameState gameState) {

		if (PlayerProfile.instance.SubsequentDaysPlayed < days) {
			return 0;
		}

		Completed = true;
		return 100;
	}
}
