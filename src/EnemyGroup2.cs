/*
 * Spawns a group whose members are separate pooled enemies listed in ENEMIES, instead of children
 * fixed in the prefab. onSpawn spawns the group, then each member, in ENEMIES order, and links
 * each member back to the group as its Owner. init puts the members back at their recorded
 * positions. Update despawns the group once the member counter reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class EnemyGroup2 : EnemyGroup
{
	public List<Transform> ENEMIES;

	protected List<GameObject> m_children = new List<GameObject>();
	
	public List<GameObject> Children
	{
		get
		{
			return m_children;
		}
	}

    public override Enemy2 onSpawn ()
    {
		EnemyGroup2 ret = PoolManager.Pools["Enemy"].Spawn(transform, transform.position, Quaternion.identity).GetComponent<EnemyGroup2>();
		// ChildrenCount is set before the children spawn; through the Owner link set below each
		// child decrements it when it despawns.
		ret.ChildrenCount = ENEMIES.Count;
		ret.Children.Clear();
		for (int i = 0; i < ENEMIES.Count; i++)
		{
			Transform chd = PoolManager.Pools["Enemy"].Spawn(ENEMIES[i], ENEMIES[i].position, ENEMIES[i].rotation);
			ret.Children.Add(chd.gameObject);
			chd.GetComponent<Enemy2>().Owner = ret;
		}
        return ret;
    }
    
    public override void init ()
    {
        // The first init on a pooled instance only stores the prefab positions, since onSpawn has
        // just placed the members there. Later inits on the same instance move the new members
        // back to those positions. Children[i] matches ENEMIES[i] because onSpawn adds them in the
        // same order.
        bool firstTime = false;
		if (m_pos == null)
		{
			m_pos = new List<Vector3>();
			firstTime = true;
		}
		
		for (int i = 0; i < ENEMIES.Count; i++)
        {
        	if (firstTime)
        	{
        		m_pos.Add(ENEMIES[i].position);
        	}
        	else
        	{
        		Children[i].transform.position = m_pos[i];
        	}
        	Children[i].GetComponent<Enemy2>().init();
        }
        m_isActive = true;
    }
    
    void Update ()
    {
    	// Polls the counter kept by the Owner link, rather than checking which children are active
    	// as the base group does.
    	if (ChildrenCount == 0)
    	{
			PoolManager.Pools["Enemy"].Despawn(transform);
			m_isActive = false;
		}
	}
}
