/*
 * Plays rounds and calls the missile spawners directly, reading the private missiles list of
 * scene.missiles through Get to see what each spawn added. Degrees gives the direction from one
 * point to another in degrees, which the checks compare with missile positions and headings. One
 * test zeroes the plane and missile speeds so that nothing moves and waves can be counted while
 * the round keeps Running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : SceneTest {

	private List<Missile> Spawned {
		get { return (List<Missile>)Get (scene.missiles, "missiles"); }
	}

	private static float Degrees (Vector3 from, Vector3 to) {
		return Mathf.Atan2 (to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
	}

	[Fact]
	public void ARoundSpawnsMissilesAroundThePlaneOneReachesItAndGameOverHandsTheRoundOn () {
		Start ();
		ExpectSave ();
		GameController.instance.StartGame (GameMode.Normal);
		Assert.Equal (GameState.States.Running, GameState.instance.State);
		// Steps until the first wave appears; its missile must start 10 to 12 units from the plane
		// and face it.
		while (Spawned.Count == 0) {
			GameScene.Step (1);
		}
		Missile missile = Spawned[0];
		Vector3 plane = scene.player.transform.position;
		float distance = (missile.transform.position - plane).magnitude;
		Assert.InRange (distance, 10, 12);
		Assert.Equal (0, Mathf.DeltaAngle (missile.transform.eulerAngles.z, Degrees (missile.transform.position, plane)), 2);

		// At most 3600 frames, a minute at 1/60 s, for a missile to reach the plane; game over
		// clears the list, deactivates the missile, counts one game and brings games-played to 10
		// percent.
		for (int i = 0; i < 3600 && GameState.instance.State == GameState.States.Running; i++) {
			GameScene.Step (1);
		}
		Assert.Equal (GameState.States.GameOver, GameState.instance.State);
		Assert.Empty (Spawned);
		Assert.False (missile.gameObject.activeSelf);
		Assert.Equal (1, PlayerProfile.instance.GamesPlayed);
		Assert.Equal (10, Social.achievements["games-played"].percentCompleted, 3);
		WaitForSave ();
	}

	[Fact]
	public void GetProbabilityHoldsInsideTheRangeWithBothEndsAndNegativeMaxIsOpen () {
		Start ();
		MissileSpawner spawner = scene.singleSpawner;
		spawner.probability = 0.5f;
		spawner.activeAtMissiles = new IntRange (2, 4);
		// With (2, 4) both ends hold and 1 and 5 give 0; with a max of -1 the range has no upper
		// end, so 3 and 1000 hold and 2 does not.
		Assert.Equal (new [] { 0f, 0.5f, 0.5f, 0f }, new [] { 1, 2, 4, 5 }.Select (spawner.GetProbability));
		spawner.activeAtMissiles = new IntRange (3, -1);
		Assert.Equal (new [] { 0f, 0.5f, 0.5f }, new [] { 2, 3, 1000 }.Select (spawner.GetProbability));
	}

	[Fact]
	public void ASpawnerOutOfRangeOrUsedWhenNotRepeatableIsNeverPicked () {
		Start ();
		// Clones copy the prefab's speed, so zeroing it keeps every missile in place, and with the
		// plane also still no hit ends the round.
		scene.player.speed = 0;
		scene.missilePrefab.GetComponent<Missile> ().speed = 0;
		scene.singleSpawner.activeAtMissiles = new IntRange (0, 0);
		scene.missileSingleSpawner.probability = 0;
		scene.swarmSpawner.activeAtMissiles = new IntRange (1, -1);
		GameController.instance.StartGame (GameMode.Normal);
		// Each wave comes after spawnInterval: the single missile, then the swarm of three, then
		// nothing, as the single spawner is out of range and the swarm is used.
		int[] counts = new int[4];
		for (int wave = 0; wave < counts.Length; wave++) {
			GameScene.Step (91);
			counts[wave] = Spawned.Count;
		}
		Assert.Equal (new [] { 1, 4, 4, 4 }, counts);
	}

	[Fact]
	public void MissileSingleSpawnerTakesItsCountFromItsFunctionAndKeepsAnglesApart () {
		Start ();
		Transform plane = scene.player.transform;
		// value 2 + slope 0.5 x (4 - activeAtMissiles.min 1) = 3.5, truncated to 3.
		scene.missileSingleSpawner.Spawn (4, scene.missiles, plane);
		Assert.Equal (3, Spawned.Count);
		// Angles are brought into [0, 360) before the pairwise check that each two lie at least 20
		// degrees apart.
		float[] angles = Spawned.Select (missile => (Degrees (plane.position, missile.transform.position) + 360) % 360).ToArray ();
		for (int i = 0; i < angles.Length; i++) {
			Assert.InRange ((Spawned[i].transform.position - plane.position).magnitude, 10, 12);
			for (int j = 0; j < i; j++) {
				Assert.True (Math.Abs (angles[i] - angles[j]) >= 20, angles[i] + " and " + angles[j]);
			}
		}
	}

	[Fact]
	public void TheSwarmFansItsHeadingsAcrossAHalfCircle () {
		Start ();
		// Three headings 90 degrees apart fan across 180 degrees.
		scene.swarmSpawner.Spawn (2, scene.missiles, scene.player.transform);
		Assert.Equal (3, Spawned.Count);
		for (int i = 1; i < 3; i++) {
			Assert.Equal (90, Mathf.DeltaAngle (Spawned[i - 1].transform.eulerAngles.z, Spawned[i].transform.eulerAngles.z), 3);
		}
	}

	[Fact]
	public void RandomizeAngleOverSeveralRangesPicksInProportionToTheirSpread () {
		// Spreads of 10 and 30 should give the first range a quarter of the picks, about 1000 of
		// 4000; the window of 850 to 1150 leaves room for chance.
		FloatRange[] ranges = { new FloatRange (0, 10), new FloatRange (100, 130) };
		int inFirst = 0;
		for (int i = 0; i < 4000; i++) {
			float angle = SpawnUtils.RandomizeAngle (ranges);
			Assert.True (angle <= 10 || (angle >= 100 && angle <= 130), angle.ToString ());
			inFirst += angle <= 10 ? 1 : 0;
		}
		Assert.InRange (inFirst, 850, 1150);
	}

	[Fact]
	public void AMissileTurnsTowardAMovingTargetAtItsTurnRate () {
		Start ();
		GameObject missileObject = UnityEngine.Object.Instantiate (scene.missilePrefab);
		missileObject.SetActive (true);
		Missile missile = missileObject.GetComponent<Missile> ();
		missileObject.transform.position = new Vector3 (50, 50);
		Transform target = new GameObject ("Target").transform;
		target.position = new Vector3 (50, 70);
		// From (50, 50) the target lies at 90 degrees while the heading is 0, so one step turns by
		// the rate of 1.5 degrees; with the target moved below, to -90, two steps turn it back by
		// 1.5 each, to -1.5.
		missile.Reset (target);
		missile.SetAngle (0);
		GameScene.Step (1);
		Assert.Equal (1.5f, missileObject.transform.eulerAngles.z, 3);
		target.position = new Vector3 (50, 30);
		GameScene.Step (2);
		Assert.Equal (-1.5f, missileObject.transform.eulerAngles.z, 3);
	}
}
