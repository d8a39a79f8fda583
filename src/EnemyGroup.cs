/*
 * Lays out a pooled group of enemies that already exist as its children, then raises the challenge
 * pace on the first group after a boss group. init reads the screen's left and top edges and the
 * column width from the play scene, and shuffles five column slots. It places each child in a
 * column: meteorite children go to fixed heights, other children go just above the screen. It
 * records in GameDataCenter whether this group was a lone-child boss group, and the next group's
 * init reads that flag. Update despawns the group into the "Enemy" pool once no child is active
 * and clears m_isActive, which the spawner polls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class EnemyGroup : Enemy2
{
	public bool IS_CHALLENGE_MODE_METEORITE_GROUP = false;
	
	/// <summary>
	/// Shared by every meteorite group. The heights are computed once, from the first group's child
	/// y positions plus the meteorite spawn point's y. Later inits reuse them, including inits of
	/// instances reused from the pool.
	/// </summary>
	static private List<float> s_meteoriteY;
	
	protected List<Vector3> m_pos;
	protected bool m_isActive = false;

	public override bool isActive ()
	{
		return m_isActive;
	}
	
    public override Enemy2 onSpawn ()
    {
		return PoolManager.Pools["Enemy"].Spawn(transform, transform.position, Quaternion.identity).GetComponent<Enemy2>();
    }
    
    public override void init ()
    {
    	float leftBoundary = SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.x;
        float topBoundary = SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.y;
        float interval = SceneEngine_Play.getInstance().ChallengeEnemyInterval;
        // Three random swaps give a partial shuffle of the five column slots; m and n may be
        // equal, which makes that swap a no-op. Each child in a group therefore gets its own
        // column. Example: swaps (0,3), (1,1), (2,4) turn {0,1,2,3,4} into {3,1,4,0,2}.
        int[] xi = {0, 1, 2, 3, 4};
        bool isChallengeBoss = false;
        for (int i = 0; i < 3; i++)
        {
			int m = UnityEngine.Random.Range(0, 5);
			int n = UnityEngine.Random.Range(0, 5);
			int tmp = xi[m];
			xi[m] = xi[n];
			xi[n] = tmp;
		}
		
        if (IS_CHALLENGE_MODE_METEORITE_GROUP)
        {
			if (s_meteoriteY == null)
			{
				s_meteoriteY = new List<float>();
				for (int i = 0; i < transform.childCount; i++)
				{
					Transform chd = transform.GetChild(i);
					s_meteoriteY.Add(chd.position.y + SceneEngine_Challenge.getInstance().METEORITE_SPAWN_POINT.position.y);
				}
			}
			 
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform chd = transform.GetChild(i);
            	chd.gameObject.SetActive(true);
            	Enemy_MeteoriteL_Challenge e = chd.gameObject.GetComponent<Enemy_MeteoriteL_Challenge>();
            	e.init();
            	e.HasAffiliatedBulletPool = true;
				// The x value is the centre of a column. Example: left -10, interval 4, slot 3
				// gives -10 + 12 + 2 = 4. i % 5 wraps, so a sixth meteorite shares the first one's
				// column.
				chd.position = new Vector3(leftBoundary + interval * xi[i % 5] + (interval * 0.5f), s_meteoriteY[i], 0.0f);
            	chd.localScale = new Vector3(interval * GameDataCenter.METEORITE_SCALING_FACTOR_X, interval * GameDataCenter.METEORITE_SCALING_FACTOR_Y, 1.0f);
			}
        }
        else
        {
        	for (int i = 0; i < transform.childCount; i++)
            {
            	Transform chd = transform.GetChild(i);
            	chd.gameObject.SetActive(true);
            	Enemy e = chd.gameObject.GetComponent<Enemy>();
    
            	// A lone child counts as the challenge boss: it is centred in column 2 of 0–4 and
            	// keeps its own scale. In larger groups each child takes a shuffled column and is
            	// scaled to the column width, so xi[i] covers at most five children. Both kinds
            	// start 5 units above the top edge.
            	if (transform.childCount == 1)
            	{
            		e.init();
                	chd.position = new Vector3(leftBoundary + interval * 2 + (interval * 0.5f), topBoundary + 5.0f, chd.localPosition.z);
		        	chd.localRotation = Quaternion.Euler(0, 180, 0);
		        	isChallengeBoss = true;
				}
				else 
				{
					e.init();
                	chd.position = new Vector3(leftBoundary + interval * xi[i] + (interval * 0.5f), topBoundary + 5.0f, chd.localPosition.z);
                	chd.localScale = new Vector3(interval * GameDataCenter.BAT_SCALING_FACTOR_X, interval * GameDataCenter.BAT_SCALING_FACTOR_Y, 1.0f);
		        	chd.localRotation = Quaternion.Euler(0, 180, 0);
				}
            }
        }
        
        // The flag is set by the previous boss group and only after this check, so the pace rises
        // on the group after a boss, never on the boss group itself.
        if (GameDataCenter.getInstance().LastGroupIsChallengeBoss)
        {
        	GameDataCenter.getInstance().LastGroupIsChallengeBoss = false;
        	// The phase stops at the spawner count minus one. Each step multiplies three speeds by
        	// ch_pace_inc and caps the boss bullet speed at e_bu_max_sp. Example: factor 1.1,
        	// bullet speed 9, cap 10 gives 9.9, and the next step gives 10.89, which is clamped to
        	// 10.
        	if (GameDataCenter.getInstance().ChallengePhase < SceneEngine_Play.getInstance().CHALLENGE_ENEMY_SPAWNER.Count - 1)
        	{
				GameDataCenter.getInstance().ChallengePhase++;
				SceneEngine_Play.getInstance().ChallengeBGSpeedFactor *= (float) (double) GameDataCenter.D["ch_pace_inc"];
				SceneEngine_Play.getInstance().ChallengeEnemySpeed *= (float) (double) GameDataCenter.D["ch_pace_inc"];
				
				SceneEngine_Play.getInstance().BossBulletSpeed *= (float) (double) GameDataCenter.D["ch_pace_inc"];
				if (SceneEngine_Play.getInstance().BossBulletSpeed > (float) (double) GameDataCenter.D["e_bu_max_sp"])
				{
					SceneEngine_Play.getInstance().BossBulletSpeed = (float) (double) GameDataCenter.D["e_bu_max_sp"];
				}
			}
		}
        GameDataCenter.getInstance().LastGroupIsChallengeBoss = isChallengeBoss;
        m_isActive = true;
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Returns on the first child that is still active. Only when every child has been
        // deactivated (or the group has none) is the group despawned, and the spawner's blocking
        // check then passes.
        for (int i = 0; i < transform.childCount; i++)
        {
        	Transform chd = transform.GetChild(i);
        	if (chd.gameObject.activeSelf)
        	{
        		return;
        	}
        }
        
		PoolManager.Pools["Enemy"].Despawn(transform);
		m_isActive = false;
    }
}
