/*
 * Fires the bullets of a LoopedShoot cycle at random points in a box of plus or minus XInterval by
 * YInterval around the shoot position. Each bullet gets a small random speed change, and firing
 * continues until BulletCapacity shots have been used.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Will spread the bullets randomly in a specific X and Y range
/// </summary>
public class LoopedShootSpread : LoopedShoot
{

    // ===========
    // properties
    // ===========

    /// <summary>
    /// in unit of Unity world
    /// </summary>
    public float XInterval
    {
        get; set;
    }

    public float YInterval
    {
        get; set;
    }

    /// <summary>
    /// Counts down once per shot. At zero or below every later shot returns null until it is set
    /// again.
    /// </summary>
    public int BulletCapacity
    {
        get; set;
    }

    // ======
    // logic
    // ======

    protected override Transform onShoot(int curIndex, int maxIndex)
    {
        if (BulletCapacity <= 0)
            return null;
        else
            BulletCapacity--;

        Transform bullet = PoolManager.Pools[m_bulletPoolName].Spawn(m_bulletPrefab);
        bullet.position = m_shootPosition.position
            + new Vector3(UnityEngine.Random.Range(-XInterval, XInterval)
            , UnityEngine.Random.Range(-YInterval, YInterval)
            , 0f);

        Enemy bulletEnemy = bullet.gameObject.GetComponent<Enemy>();
        // init runs before the speed jitter, and the jitter of up to 0.05 either way is added to
        // whatever SPEED holds after it.
        bulletEnemy.init();

        // add some random to speed
        bulletEnemy.SPEED += UnityEngine.Random.Range(-0.05f, 0.05f);

        return bullet;
    }
}
