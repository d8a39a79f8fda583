using UnityEngine;
using PathologicalGames;

/// <summary>
/// Base of everything that moves or collides in play; speeds are per frame at 30 fps, so movement
/// multiplies by Time.deltaTime * UNIFORM_TIME_FACTOR.
/// </summary>
public class Actor : MonoBehaviour
{
	public const float UNIFORM_TIME_FACTOR = 30f;

	public float DAMAGE = 10f;

	public virtual void init()
	{
	}

	public virtual void onCollide(GameObject collider, Vector3 contactPos)
	{
	}

	public Transform spawn(string pool, Transform prefab, Vector3 pos)
	{
		return PoolManager.Pools[pool].Spawn(prefab, pos, Quaternion.identity);
	}

	public void despawn(string pool, Transform t)
	{
		PoolManager.Pools[pool].Despawn(t);
	}
}
