/*
 * Timer-driven spawner that walks through the GROUP prefabs in order and exposes virtual hooks to
 * subclasses. Each frame after play starts, the timer grows until it reaches SPAWN_INTERVAL scaled
 * by the current scene's rush reciprocal and quick-spawn factor. onGenNextGroup then decides
 * whether to advance; if it does, the chosen group is spawned from the pool, initialised and
 * activated. The timer goes back to zero only when onUpdateEnd agrees.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawnBase : MonoBehaviour
{
    public float SPAWN_INTERVAL = 2.0f;
    public List<Transform> GROUP;
    
    protected int m_groupSpawnIndex;
    protected float m_spawnTimer;
    protected Enemy2 m_curGroup;
    
    public virtual void reset()
    {
    	// -1 means nothing has been spawned yet. The first turn that is due spawns index 0 without
    	// calling the hooks or the blocking check.
    	m_groupSpawnIndex = -1;
    }

    // Use this for initialization
    void Start ()
    {
        reset();
    }
    
    protected virtual void onUpdateStart ()
    {
    }
    
    // Update is called once per frame
    protected virtual bool onUpdateEnd ()
    {
        return true;
    }
    
    void Update ()
    {
		SceneEngine_Play scene = SceneEngine_Play.getInstance();
		if (scene != null)
		{
			if (!scene.isPlayStarted())
			{
				return;
			}
		}
		
		onUpdateStart();
		
		// Example: interval 2, rush reciprocal 1 and quick factor 0.5 bring the next group after
		// about 1 s. The overshoot is dropped because the timer is set to zero, not reduced.
		if (m_spawnTimer < SPAWN_INTERVAL * SceneEngine_Playable.CurrentScene.RushFactorReciprocal * SceneEngine_Playable.CurrentScene.QuickSpawnFactor)
		{
			m_spawnTimer += Time.deltaTime;
		}
        else
        {
			if (onGenNextGroup())
			{
				Enemy2 group = GROUP[m_groupSpawnIndex].gameObject.GetComponent<Enemy2>();
				// The GROUP entry acts as a prefab that spawns a pooled instance. m_curGroup keeps
				// that instance so the blocking check can poll it later.
				m_curGroup = group.onSpawn();
				m_curGroup.init();
				m_curGroup.gameObject.SetActive(true);
			}
			
			if (onUpdateEnd())
			{
				m_spawnTimer = 0.0f;
			}
        }
    }
    
    protected virtual bool onGenNextGroupStart ()
    {
    	return true;
    }
    
    protected virtual bool onGenNextGroupEnd ()
    {
    	return true;
    }
    
    protected virtual void onBossUpdate ()
    {
    }
    
    private bool onGenNextGroup ()
    {
    	if (m_groupSpawnIndex == -1)
    	{
    		m_groupSpawnIndex = 0;
    	}
    	else
    	{
    		// A current group marked BLOCKED_ON_ACTIVE holds the sequence while it is still
    		// active, and onBossUpdate runs on each turn it blocks.
    		if (m_curGroup.BLOCKED_ON_ACTIVE && m_curGroup.isActive())
    		{
    			onBossUpdate();
                return false;
    		}

	    	if (!onGenNextGroupStart())
	    	{
	    		return false;
	    	}

	        // onGenNextGroupStart can refuse before the index moves. onGenNextGroupEnd runs after
	        // the increment, so a refusal there still leaves the index advanced.
	        m_groupSpawnIndex++;

        	if (!onGenNextGroupEnd())
        	{
        		return false;
        	}
		}
		return true;
    }
}
