/*
 * Spawns a wave of missiles around the player, each from its own random direction. Start builds a
 * count function from the inspector parameters. Spawn evaluates that function at how far the wave
 * number is past the spawner's activation minimum, then picks one angle per missile and tries to
 * keep the angles at least minAngleDelta apart. It passes each angle to SpawnMissile and, once the
 * loop ends, tells the manager the wave is finished. Spawn stores numSpawns in a field before
 * spawning, so overrides of SpawnMissile can read the current wave number.
 */
using UnityEngine;

public class MissileSingleSpawner : MissileSpawner
{
    public ObjectPool missilePool;
    public float minAngleDelta = 10f;
    public float spawnDistanceOffset = -10f;
    public Function.Parameters spawnFunction;
    public float spawnDistancePostMultiplierOffset;
    protected Function missilesToSpawn;
    protected int numSpawns;

    protected override void Start ()
    {
        base.Start ();
        missilesToSpawn = Function.GetFunction (spawnFunction);
    }

    internal override void Spawn(int numSpawns, MissilesManager manager, Transform playerTransform)
    {
        this.numSpawns = numSpawns;
        // The function is fed the offset from activeAtMissiles.min, so the first eligible wave
        // evaluates at 0. The result is truncated toward zero, so a value between 0 and 1 spawns
        // no missiles.
        int numMissiles = (int)missilesToSpawn.Value (numSpawns - activeAtMissiles.min);
        float[] spawnAngles = new float[numMissiles];
        for (int m = 0; m < numMissiles; m++) {
            float angle = SpawnUtils.RandomizeAngle (manager.spawnAngle);
            // Up to five rerolls are tried. If every one still lands within minAngleDelta of an
            // earlier angle, the last roll is kept anyway.
            for (int attempts = 0; !AngleValid (angle, spawnAngles, m, minAngleDelta) && attempts < 5; attempts++) {
                angle = SpawnUtils.RandomizeAngle (manager.spawnAngle);
            }
            spawnAngles [m] = angle;
            SpawnMissile (angle, manager, playerTransform);
        }
        manager.SpawningFinished ();
    }

    /// <summary>
    /// Only the first count entries are checked, which are the angles already placed in this wave.
    /// </summary>
    bool AngleValid (float spawnAngle, float[] spawnAngles, int count, float minDelta)
    {
        for (int i = 0; i < count; i++) {
            if (Mathf.Abs (spawnAngles [i] - spawnAngle) < minDelta) {
                return false;
            }
        }
        return true;
    }

    protected virtual Missile SpawnMissile (float spawnAngle, MissilesManager manager, Transform playerTransform)
    {
        GameObject missile = missilePool.Obtain ();
        // Distance is (spawnDistance + spawnDistanceOffset) times the params multiplier, plus the
        // post-multiplier offset. For example, 30, -10, 1.5 and 2 give 20 * 1.5 + 2 = 32.
        SpawnUtils.RandomizePosition (missile.transform, playerTransform.position, (manager.spawnDistance + spawnDistanceOffset) * paramsProvider.Params.missilesDistanceMultiplier + spawnDistancePostMultiplierOffset, spawnAngle);
        missile.SetActive (true);

        Missile missileComp = missile.GetComponent<Missile> ();
        missileComp.Reset (playerTransform);
        // The heading is the spawn angle in radians turned by half a turn (minus pi).
        missileComp.SetAngle (spawnAngle * Mathf.Deg2Rad - Mathf.PI);
        manager.MissileSpawned (missileComp);
        return missileComp;
    }

    internal override void Cancel()
    {
    }
}
