/*
 * After each frame's updates, checks whether the particle system has stopped, and if so returns
 * the object to the Effect pool.
 */
using UnityEngine;
using PathologicalGames;

public class PSRecycler : MonoBehaviour
{
    void LateUpdate()
    {
        //Despawn game object when all its children particle system have finished playing
        if(!GetComponent<ParticleSystem>().IsAlive())
        {
            PoolManager.Pools["Effect"].Despawn(transform);
        }
    }
}
