/*
 * Fires the bullets of a LoopedShoot cycle in a fan. Each shot comes from the base onShoot and is
 * then aimed along StartingDir, rotated about the z axis by its index times DeltaAngle. The
 * properties must be set before shooting starts. An optional callback passed to init runs each
 * time the base class starts its second loop.
 */
using UnityEngine;
using System;

/// <summary>
/// Same with LoopedShootSpread, except for this is a rake.
/// </summary>
public class LoopedShootRake : LoopedShoot
{
    public bool BULLET_FACE2PLAYER_DOWNWARD_ALIGNMENT
    {
        get; set;
    }
    public Vector3 StartingDir
    {
        get; set;
    }
    public float DeltaAngle
    {
        get; set;
    }
    public bool StartingDirAsMiddleAngle
    {
        get; set;
    }

    /// <summary>
    /// Do some initializations to control how the bullets are going to show up
    /// </summary>
    public void init(string bulletPoolName, Transform bullet, Transform shootPosition
            , int firstLoopTimes, int secondLoopTimes
            , float firstInterval, float secondInterval, Enemy owner
            , Action onSecondLoopStartFunc)
    {
        // The callback is stored before the base init runs, so it is in place before any loop can
        // start.
        m_onSecondLoopStartFunc = onSecondLoopStartFunc;

        init(bulletPoolName, bullet, shootPosition
            , firstLoopTimes, secondLoopTimes
            , firstInterval, secondInterval, owner);
    }

    private Action m_onSecondLoopStartFunc = null;
    protected override void onSecondLoopStart()
    {
        // The base behaviour runs first, then the extra callback, which may be null.
        base.onSecondLoopStart();

        if (m_onSecondLoopStartFunc != null)
            m_onSecondLoopStartFunc();
    }

    /*
     * 規定參數的限制如下之後會得到這樣的結果：
     * 1. 如果bullet數量是奇數個，飛行的軌跡就會以中間為軸心
     */
    protected override Transform onShoot(int curIndex, int maxIndex)
    {
        Transform spawn = base.onShoot(curIndex, maxIndex);
        // An empty bullet pool skips the shot.
        if (spawn == null)
            return null;
        BulletEnemy spawnBulletEnemy = spawn.gameObject.GetComponent<BulletEnemy>();

        // Shifts indices so the middle shot follows StartingDir. Example: maxIndex 5 turns 0..4
        // into -2..2, and DeltaAngle 10 then gives -20 to 20 degrees. With an even count such as 4
        // the shift is 1, giving -1..2.
        if (StartingDirAsMiddleAngle)
            curIndex -= (maxIndex - 1) / 2;

        Quaternion q = Quaternion.Euler(0f, 0f, curIndex * DeltaAngle);
        Matrix4x4 trs = Matrix4x4.TRS(Vector3.zero, q, new Vector3(1f, 1f, 1f));
        // Normalized, so only the direction is passed on and the bullet keeps its own speed.
        Vector3 vel = trs.MultiplyVector(StartingDir).normalized;

        spawnBulletEnemy.setVelocityDir(BULLET_FACE2PLAYER_DOWNWARD_ALIGNMENT, vel);

        return spawn;
    }
}
