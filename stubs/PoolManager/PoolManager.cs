// Stands in for PoolManager (Path-o-logical Games): named pools that reuse despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	// Pools by name; a pool is made the first time its name is asked for.
	public class SpawnPoolsDict
	{
		Dictionary<string, SpawnPool> m_pools = new Dictionary<string, SpawnPool>();

		public SpawnPool this[string name]
		{
			get {
				SpawnPool p;
				if (!m_pools.TryGetValue(name, out p) || p == null) {
					m_pools[name] = p = new GameObject(name).AddComponent<SpawnPool>();
				}
				return p;
			}
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		Dictionary<Transform, List<Transform>> m_free = new Dictionary<Transform, List<Transform>>();
		Dictionary<Transform, Transform> m_prefabOf = new Dictionary<Transform, Transform>();
		HashSet<Transform> m_spawned = new HashSet<Transform>();
		Dictionary<Transform, float> m_due = new Dictionary<Transform, float>();

		public Transform Spawn(Transform prefab) { return Spawn(prefab, Vector3.zero, Quaternion.identity); }

		// Reuses a despawned instance of the prefab, else instantiates one; either way active at pos/rot.
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform inst = null;
			List<Transform> free;
			if (m_free.TryGetValue(prefab, out free))
				while (inst == null && free.Count > 0) { inst = free[free.Count - 1]; free.RemoveAt(free.Count - 1); }
			if (inst == null) {
				inst = (Object.Instantiate(prefab.gameObject, pos, rot) as GameObject).transform;
				m_prefabOf[inst] = prefab;
			}
			inst.position = pos;
			inst.rotation = rot;
			m_spawned.Add(inst);
			inst.gameObject.SetActive(true);
			return inst;
		}

		// Deactivates the instance and keeps it for the next Spawn of its prefab.
		public void Despawn(Transform t)
		{
			if ((object)t == null) return;
			m_due.Remove(t);
			if (t == null) return;
			if (!m_spawned.Remove(t)) {
				if (!m_prefabOf.ContainsKey(t)) t.gameObject.SetActive(false);
				return;
			}
			t.gameObject.SetActive(false);
			Transform prefab = m_prefabOf[t];
			if (!m_free.ContainsKey(prefab)) m_free[prefab] = new List<Transform>();
			m_free[prefab].Add(t);
		}

		public void Despawn(Transform t, float seconds) { m_due[t] = Time.time + seconds; }

		void Update()
		{
			foreach (KeyValuePair<Transform, float> d in new List<KeyValuePair<Transform, float>>(m_due))
				if (Time.time >= d.Value) Despawn(d.Key);
		}
	}
}
