/*
 * Makes the enemy spawn from and despawn to PoolManager's Enemy pool. When a despawned enemy has
 * an Owner, it lowers that Owner's ChildrenCount and drops the link. Its Awake attaches a
 * non-looping UbhShotCtrl.
 */
using UnityEngine;
using PathologicalGames;

public class Enemy2 : Enemy
{
    private UbhShotCtrl m_ubhShotCtrl;
    public bool BLOCKED_ON_ACTIVE = false;
    public Enemy2 Owner { get; set; }
    public int ChildrenCount { get; set; }

    public virtual bool isActive()
    {
        return this.gameObject.activeSelf;
    }

    public virtual Enemy2 onSpawn()
    {
        return PoolManager.Pools["Enemy"].Spawn(transform, transform.position, transform.rotation).GetComponent<Enemy2>();
    }
    protected override void onDespawn()
    {
        PoolManager.Pools["Enemy"].Despawn(transform);
        if (Owner != null)
        {
            Owner.ChildrenCount--;
            Owner = null;
        }
    }

    void Awake()
    {
        m_ubhShotCtrl = gameObject.AddComponent<UbhShotCtrl>();
        m_ubhShotCtrl._Loop = false;
    }
}
