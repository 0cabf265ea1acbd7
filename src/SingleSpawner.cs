/*
 * Spawns one missile per wave from a randomly chosen pool, using the base class placement, then
 * tells the manager spawning is finished.
 */
using UnityEngine;

public class SingleSpawner : MissileSpawner
{
    public ObjectPool[] missilePools;

	internal override void Spawn(int numSpawns, MissilesManager manager, Transform playerTransform) {
        SpawnMissile(missilePools[Random.Range(0, missilePools.Length)], manager, playerTransform);
        manager.SpawningFinished();
	}

    internal override void Cancel()
    {
    }
}
