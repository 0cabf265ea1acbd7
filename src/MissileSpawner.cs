/*
 * Base class for missile spawn strategies. Each spawner declares a wave range in which it is
 * eligible and a weight. GetProbability returns that weight inside the range and zero outside it.
 * Subclasses implement Spawn and Cancel, and the shared SpawnMissile takes a pooled missile,
 * places it at a random position around the player and registers it with the manager. Start must
 * run before any spawn, because it caches the params provider that SpawnMissile reads.
 */
using UnityEngine;

[System.Serializable]
public abstract class MissileSpawner : MonoBehaviour
{
    /// <summary>
    /// A negative max means no upper bound, so the default (0, -1) makes the spawner eligible from
    /// wave 0 onward.
    /// </summary>
    public IntRange activeAtMissiles = new IntRange (0, -1);
    public float probability = 1f;
    public bool repeatable = true;
    protected GameParamsProvider paramsProvider;

    protected virtual void Start ()
    {
        paramsProvider = GameParamsProvider.instance;
    }

    internal virtual float GetProbability (int numSpawns)
    {
        if (activeAtMissiles.max < 0) {
            // With min 3 and max -1, waves 3 and above get the probability and waves 0 to 2 get 0.
            return numSpawns >= activeAtMissiles.min ? probability : 0f;
        }
        return (numSpawns >= activeAtMissiles.min && numSpawns <= activeAtMissiles.max) ? probability : 0f;
    }

    internal abstract void Spawn (int numSpawns, MissilesManager manager, Transform playerTransform);
    internal abstract void Cancel();

    protected virtual Missile SpawnMissile (ObjectPool missilePool, MissilesManager manager, Transform playerTransform)
    {
        GameObject missile = missilePool.Obtain ();
        // RandomizePosition returns the angle it picked, and that angle orients the missile below.
        float angle = SpawnUtils.RandomizePosition (missile.transform, playerTransform.position, manager.spawnDistance * paramsProvider.Params.missilesDistanceMultiplier, manager.spawnAngle);
        missile.SetActive (true);

        Missile missileComp = missile.GetComponent<Missile> ();
        missileComp.Reset (playerTransform);
        missileComp.SetAngle (angle * Mathf.Deg2Rad - Mathf.PI);
        manager.MissileSpawned (missileComp);
        return missileComp;
    }
}
