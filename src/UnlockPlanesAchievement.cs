/*
 * Reports unlocked planes as a fraction of unlockedPlanes, a count that includes the first plane,
 * e.g. 2 of 4 gives 0.5; it reports 100 once reached.
 */
using UnityEngine;

public class UnlockPlanesAchievement : Achievement {
	
	[Header ("With first plane")]
	[Tooltip ("With first plane")]
	[SerializeField]
	private int unlockedPlanes;

	public override float Check (GameState gameState) {
		if (PlayerProfile.instance.NumUnlockedPlanes < unlockedPlanes) {
			return (float)PlayerProfile.instance.NumUnlockedPlanes / unlockedPlanes;
		}

		Completed = true;
		return 100;
	}
}
