/*
 * Turns each spawn slot of the single spawner into a swarm. For every angle the inherited Spawn
 * chooses, it places a group centre at the scaled spawn distance and fans several missiles out
 * around that centre. The group size comes from a second function, evaluated like the wave count
 * at the wave number past activeAtMissiles.min. It reads the numSpawns field that the inherited
 * Spawn sets before calling SpawnMissile.
 */
using UnityEngine;

public class MissileSwarmSpawner : MissileSingleSpawner
{
    public Function.Parameters swarmSpawnFunction;
    public FloatRange spawnRadius = new FloatRange (1f, 3f);
    public FloatRange spawnAngleOffset = new FloatRange (0f, 5f);
    protected Function swarmMissilesToSpawn;

    protected override void Start ()
    {
        base.Start ();
        swarmMissilesToSpawn = Function.GetFunction (swarmSpawnFunction);
    }

    protected override Missile SpawnMissile(float spawnAngle, MissilesManager manager, Transform playerTransform)
    {
        // Only the params multiplier scales the distance here; spawnDistanceOffset and the
        // post-multiplier offset are not applied.
        Vector3 groupPosition = SpawnUtils.RandomizePosition (playerTransform.position, manager.spawnDistance * paramsProvider.Params.missilesDistanceMultiplier, spawnAngle);
        int numMissiles = (int)swarmMissilesToSpawn.Value (numSpawns - activeAtMissiles.min);
        // Missiles are spread evenly over a half circle. For example, 5 missiles give 45 degree
        // steps covering -90 to +90 around the spawn angle.
        float deltaAngle = 180f / (numMissiles - 1);
        // The fan starts at spawnAngle - 90, shifted by a random amount from spawnAngleOffset,
        // added or subtracted with equal chance.
        float currentAngle = spawnAngle - 90f + Random.Range(spawnAngleOffset.min, spawnAngleOffset.max) * (Random.Range(0f, 1f) < 0.5f ? 1 : -1);

        for (int i = 0; i < numMissiles; i++) {
            Debug.Log ("current angle: " + currentAngle);
            GameObject missile = missilePool.Obtain ();
            float radius = Random.Range (spawnRadius.min, spawnRadius.max);
            float angleRad = currentAngle * Mathf.Deg2Rad - Mathf.PI;
            // Each missile sits at a random radius from the group centre, in the same direction it
            // will head.
            missile.transform.position = groupPosition + new Vector3 (
                radius * Mathf.Cos (angleRad),
                radius * Mathf.Sin (angleRad)
            );
            missile.SetActive (true);

            Missile missileComp = missile.GetComponent<Missile> ();
            missileComp.Reset (playerTransform);
            missileComp.SetAngle (currentAngle * Mathf.Deg2Rad - Mathf.PI);
            manager.MissileSpawned (missileComp);
            currentAngle += deltaAngle;
        }

        // The inherited Spawn ignores the return value.
        return null;
    }
}
