/*
 * Endless challenge spawner. It loops over GROUP, and each time it passes the end it puts the next
 * boss from the scene's shuffled list into the last slot. Before any group whose name starts with
 * "Boss", it shows a warning with the boss level and element for a little over three seconds.
 * Quick spawning counts waves up to a random start and then turns on. While it is on, onUpdateEnd
 * alternates shortened and normal intervals and spends the countdown on each shortened one.
 * onGenNextGroupEnd turns it off once the countdown is used up. Blocking on an active boss group
 * rolls a new quick-spawn schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemySpawnChallenge : EnemySpawnBase
{
	public bool EnableQuickSpawn = true;

	public int LoopedWave
	{
		get;
		set;
	}

	private bool m_quickSpawnGreenLight;
	private bool m_lastSpawnIsQuickSpawn;
	private int m_waveIndexForQuickSpawn;
	private int m_waveIndexToStartQuickSpawn;
	private int m_quickSpawnCountdown;
	
	private string[] elementSpriteNames = {"Element_Ice", "Element_Fire", "Element_Lightning", "Element_Stone"};
	private bool m_bossWarningStarted;
	private float m_bossWarningTime;
	
	public override void reset ()
    {
    	base.reset();
    	
    	m_waveIndexForQuickSpawn = 0;
    	
    	m_bossWarningStarted = false;
		m_bossWarningTime = 0.0f;
		if (ResidentPrefabs.getInstance() != null)
		{
			ResidentPrefabs.getInstance().PLAY_BOSS_WARNING_ROOT.SetActive(false);
		}
    	
    	initQuickSpawn();
	}

	public bool QuickSpawnGreenLight
	{
		get
		{
			return m_quickSpawnGreenLight;
		}
		set
		{
			m_quickSpawnGreenLight = value;
			// Turning the light on resets the alternation, so the next onUpdateEnd picks a
			// shortened interval. Turning it off leaves the factor as it is; onUpdateEnd resets it
			// to 1 afterwards.
			if (value)
			{
				m_lastSpawnIsQuickSpawn = false;
				SceneEngine_Playable.CurrentScene.QuickSpawnFactor = 1.0f;
			}
		}
	}

	protected override void onUpdateStart ()
    {
    }
    
    protected override bool onUpdateEnd ()
    {
    	// A turn held back by the boss warning spawns nothing, so it leaves the alternation as it is.
    	if (m_bossWarningStarted)
    	{
    		return true;
    	}
    	if (QuickSpawnGreenLight)
    	{
    		// Example: a countdown of 3 gives quick, normal, quick, normal, quick. On the next
    		// advance onGenNextGroupEnd sees 0 and turns the light off, and the else branch below
    		// resets the factor to 1.
    		if (m_lastSpawnIsQuickSpawn)
    		{
    			m_lastSpawnIsQuickSpawn = false;
    			SceneEngine_Playable.CurrentScene.QuickSpawnFactor = 1.0f;
			}
			else
			{
				m_lastSpawnIsQuickSpawn = true;
				SceneEngine_Playable.CurrentScene.QuickSpawnFactor = GameDataCenter.QUICK_SPAWN_FACTOR;
				m_quickSpawnCountdown--;
			}
		}
		else if (m_lastSpawnIsQuickSpawn)
		{
			m_lastSpawnIsQuickSpawn = false;
    		SceneEngine_Playable.CurrentScene.QuickSpawnFactor = 1.0f;
		}
		return true;
    }
    
    private void initQuickSpawn ()
    {
    	m_waveIndexForQuickSpawn = 0;
    	// The integer Range excludes its upper bound, so quick spawning starts after 3 to 9 waves
    	// and lasts 3 or 4 shortened intervals. After it ends, the wave counter stays equal to the
    	// start value, so quick spawning stays off until this method runs again.
    	m_waveIndexToStartQuickSpawn = UnityEngine.Random.Range(3, 10);
		m_quickSpawnCountdown = UnityEngine.Random.Range(3, 5);
		
		QuickSpawnGreenLight = false;
	}
	
	protected override void onBossUpdate ()
	{
		initQuickSpawn();
	}

	protected override bool onGenNextGroupStart ()
    {
    	// The first turn that finds a boss next shows the warning and refuses. Later turns keep
    	// refusing until more than 3 s of Time.time have passed, then hide the warning and allow
    	// the spawn. Example: with a 2 s interval the boss spawns on the second turn after the
    	// warning, about 4 s later.
    	int nextIndex = m_groupSpawnIndex + 1;
    	if (nextIndex < GROUP.Count)
    	{
    		// if the next group is a boss
    		if (GROUP[nextIndex].gameObject.name.StartsWith("Boss"))
    		{
				if (!m_bossWarningStarted)
				{
					m_bossWarningStarted = true;
					m_bossWarningTime = Time.time;
					ResidentPrefabs.getInstance().PLAY_LABEL_BOSS_LEVEL.text = "Lv." + NextBossLevel;
					// An element of -1 becomes 0 and hides the icon; elements 0–3 select one of
					// the four sprite names.
					int e = NextBossElement + 1;
					if (e == 0)
					{
						ResidentPrefabs.getInstance().PLAY_BOSS_ELEMENT.gameObject.SetActive(false);
					}
					else
					{
						ResidentPrefabs.getInstance().PLAY_BOSS_ELEMENT.gameObject.SetActive(true);
						ResidentPrefabs.getInstance().PLAY_BOSS_ELEMENT.spriteName = elementSpriteNames[e - 1];
					}
					ResidentPrefabs.getInstance().PLAY_BOSS_WARNING_ROOT.SetActive(true);
					AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_BOSS_WARNING, false);
					List<int> bossInfo = new List<int>();
					bossInfo.Add(NextBossLevel);
					bossInfo.Add(NextBossElement);
					DialogMgr.getInstance().broadcastEvent("boss_warning", bossInfo);
				}
				else if (Time.time - m_bossWarningTime > 3.0f)
				{
					m_bossWarningStarted = false;
					m_bossWarningTime = 0.0f;
					ResidentPrefabs.getInstance().PLAY_BOSS_WARNING_ROOT.SetActive(false);
					
					return true;
				}
				return false;
			}
		}
		return true;
	}

    protected override bool onGenNextGroupEnd ()
    {
		// Passing the end restarts at LoopedWave, and that group spawns on this same turn.
		// BossIndex wraps: with 3 bosses, index 2 is used and then becomes 0.
		if (m_groupSpawnIndex == GROUP.Count)
		{
			m_groupSpawnIndex = LoopedWave;
			SceneEngine_Play scene = SceneEngine_Play.getInstance();
			if (scene != null)
			{
				GROUP[GROUP.Count - 1] = scene.SHUFFLED_BOSSES[scene.BossIndex];
				scene.BossIndex = (scene.BossIndex + 1) % scene.SHUFFLED_BOSSES.Count;
			}
		}
		
		if (EnableQuickSpawn)
		{
			if (m_waveIndexForQuickSpawn < m_waveIndexToStartQuickSpawn)
			{
				m_waveIndexForQuickSpawn++;
				if (m_waveIndexForQuickSpawn == m_waveIndexToStartQuickSpawn)
				{
					QuickSpawnGreenLight = true;
				}
			}
			else if (m_quickSpawnCountdown <= 0)
			{
				QuickSpawnGreenLight = false;
			}
		}
		else
		{
			QuickSpawnGreenLight = false;
		}
		
		return true;
    }
    
    private int NextBossLevel
	{
		get
		{
			// Uses the same level formula as the boss's attribute setup, applied to the counter's
			// next value, with 34 as the level span. Example: 5 bosses, the third one: 2 * 34 / 5
			// + 1 = 13 + 1 = 14 in integer division. From the fifth boss on the level is 35.
			int boss = AttributeManager.getInstance().BossSpawnCounter + 1;
            int numBosses = SceneEngine_Play.getInstance().BossCount;
        	int ret = 0;
        	if (boss >= numBosses)
        	{
        		ret = 35;
        	}
        	else
        	{
        		ret = (boss - 1) * 34 / numBosses + 1;
        	}
			return ret;
		}
	}
	
    private int NextBossElement
	{
		get
		{
    		// Reads the element from the first child of the next GROUP entry. onGenNextGroupStart
    		// calls this only after checking that index is in range.
    		int nextIndex = m_groupSpawnIndex + 1;
			Transform group = GROUP[nextIndex];
	    	Transform chd = group.GetChild(0);
			Enemy e = chd.gameObject.GetComponent<Enemy>();
			return e.ELEMENT_TYPE;
    	}
	}
}
