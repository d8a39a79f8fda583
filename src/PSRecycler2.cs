/*
 * init schedules this object's return to the Effect pool after DESPAWN_TIME seconds.
 */
using UnityEngine;
using PathologicalGames;

public class PSRecycler2 : MonoBehaviour
{
    public float DESPAWN_TIME = 8f;

    public void init() {
        PoolManager.Pools["Effect"].Despawn(transform, DESPAWN_TIME);
    }
}
