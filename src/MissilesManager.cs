using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls the spawners in waves around the plane while a round runs. Every spawnInterval one
/// spawner is picked, with chance in proportion to its probability for the number of spawns so
/// far; a spawner that is not repeatable is picked at most once a round.
/// </summary>
public class MissilesManager : MonoBehaviour {

	[Tooltip ("Degrees")]
	public FloatRange spawnAngle = new FloatRange (0, 360);
	public FloatRange spawnDistance = new FloatRange (10, 12);
	public float spawnInterval = 2;

	[SerializeField]
	private MissileSpawner[] spawners;

	[SerializeField]
	private Transform playerTransform;

	private bool running, spawning;
	private int numSpawns;
	private float nextSpawnTime;
	private MissileSpawner currentSpawner;
	private List<MissileSpawner> usedSpawners = new List<MissileSpawner> ();
	private List<Missile> missiles = new List<Missile> ();

	public void StartSpawning () {
		running = true;
		spawning = false;
		numSpawns = 0;
		usedSpawners.Clear ();
		nextSpawnTime = Time.time + spawnInterval;
	}

	/// <summary>
	/// Cancels the spawner under way and puts the round's missiles away.
	/// </summary>
	public void StopSpawning () {
		running = false;
		if (spawning) {
			currentSpawner.Cancel ();
			spawning = false;
		}
		foreach (Missile missile in missiles) {
			missile.Exploded ();
		}
		missiles.Clear ();
	}

	void Update () {
		if (!running || spawning || Time.time < nextSpawnTime) {
			return;
		}
		currentSpawner = PickSpawner ();
		if (currentSpawner == null) {
			nextSpawnTime = Time.time + spawnInterval;
			return;
		}
		if (!currentSpawner.repeatable) {
			usedSpawners.Add (currentSpawner);
		}
		spawning = true;
		currentSpawner.Spawn (numSpawns, this, playerTransform);
	}

	private MissileSpawner PickSpawner () {
		float totalProbability = 0;
		foreach (MissileSpawner spawner in spawners) {
			totalProbability += GetProbability (spawner);
		}
		float pick = Random.Range (0, totalProbability);
		foreach (MissileSpawner spawner in spawners) {
			float probability = GetProbability (spawner);
			if (probability > 0 && pick <= probability) {
				return spawner;
			}
			pick -= probability;
		}
		return null;
	}

	private float GetProbability (MissileSpawner spawner) {
		return usedSpawners.Contains (spawner) ? 0 : spawner.GetProbability (numSpawns);
	}

	public void SpawningFinished () {
		spawning = false;
		numSpawns++;
		nextSpawnTime = Time.time + spawnInterval;
	}

	public void MissileSpawned (Missile missile) {
		missiles.Add (missile);
	}
}
