/*
 * Stage-mode spawner that holds back the final group behind a boss warning and reports stage clear
 * once it passes the end of GROUP. onGenNextGroupStart refuses to advance to the last group until
 * the warning has finished, starting the warning on its first refusal. While the warning runs,
 * onUpdateEnd blinks the HUD for BOSS_WARNING_TIME and returns false, so the base keeps retrying
 * every frame. onUpdateStart handles the audio on its own clock: it stops the BGM, plays the
 * warning SFX, and after BOSS_WARNING_SFX_TIME starts BGM track 1. The warning flags are cleared
 * only by reset, so the warning plays once per reset.
 */
using System;
using UnityEngine;

public class EnemySpawn : EnemySpawnBase
{
	public float BOSS_WARNING_SFX_TIME = 6.0f;
	public float BOSS_WARNING_WINKLE_INTERVAL = 0.3f;
	public float BOSS_WARNING_TIME = 10.0f;
	
	private bool m_bossWarningShowComplete;
	private bool m_canShowBossWarning;
	private float m_bossWarningTime;
	private bool m_bossWarningStarted;
	private bool m_bossWarningBGMStopped;
	private bool m_bossFightBGMPlayed;
	private float m_bossWarningSFXTimer;
	private bool m_bossWarningSFXPlayed;
	private float m_bossWarningWinkleTimer;
	
	public override void reset ()
    {
		base.reset();
		
    	m_bossWarningShowComplete = false;
    	m_canShowBossWarning = false;
    	ResidentPrefabs.getInstance().HUD_BOSS_WARNING.SetActive(false);
    	
    	m_bossWarningStarted = false;
    	m_bossWarningSFXTimer = 0.0f;
    	m_bossWarningSFXPlayed = false;
    	
    	m_bossWarningBGMStopped = false;
    	m_bossFightBGMPlayed = false;
    }

    // Use this for initialization
    void Start ()
    {
        reset();
    }

    protected override void onUpdateStart ()
    {
    	if (m_bossWarningStarted)
    	{
    		if (!m_bossWarningBGMStopped)
    		{
    			m_bossWarningBGMStopped = true;
    			AudioPlayer.getInstance().stopBGM();
			}
    		
			// The SFX plays on the first frame of the warning. The fight BGM starts on the first
			// frame at or past BOSS_WARNING_SFX_TIME: with the defaults it starts at 6 s, while
			// the HUD is still blinking until 10 s.
			if (m_bossWarningSFXTimer < BOSS_WARNING_SFX_TIME)
			{
				m_bossWarningSFXTimer += Time.deltaTime;
				if (!m_bossWarningSFXPlayed)
				{
					m_bossWarningSFXPlayed = true;
					AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_BOSS_WARNING, false);	
				}
			}
			else
			{
				if (!m_bossFightBGMPlayed)
				{
					m_bossFightBGMPlayed = true;
					AudioPlayer.getInstance().playBGM(1);	
				}
			}
		}
	}

    // Update is called once per frame
    protected override bool onUpdateEnd ()
    {
    	// Returning false leaves m_spawnTimer unreset, so onGenNextGroup is tried again every
    	// frame while the warning runs. With the defaults the HUD toggles about every 0.3 s for 10
    	// s and is then hidden.
    	if (m_canShowBossWarning)
        {
        	if (m_bossWarningTime > 0.0f)
        	{
        		m_bossWarningTime -= Time.deltaTime;
        		m_bossWarningWinkleTimer -= Time.deltaTime;
        		if (m_bossWarningWinkleTimer <= 0.0f)
        		{
        			m_bossWarningWinkleTimer = BOSS_WARNING_WINKLE_INTERVAL;
        			ResidentPrefabs.getInstance().HUD_BOSS_WARNING.SetActive(!ResidentPrefabs.getInstance().HUD_BOSS_WARNING.active);
				}
			}
        	else 
        	{
        		m_bossWarningShowComplete = true;
        		m_canShowBossWarning = false;
        		ResidentPrefabs.getInstance().HUD_BOSS_WARNING.SetActive(false);
			}
			return false;
		}
        return true;
    }
    
    protected override bool onGenNextGroupStart ()
    {
    	// The index has not been incremented yet, so Count - 2 means the next group is the last
    	// one. This returns false until the warning completes.
    	if (m_groupSpawnIndex == GROUP.Count - 2)
    	{
    		if (!m_bossWarningShowComplete)
    		{
    			if (!m_canShowBossWarning)
    			{
    				beginShowingBossWarning();
				}
				return false;
			}
		}
		return true;
	}
	
	protected override bool onGenNextGroupEnd ()
	{
        // After the increment the index equals Count only when the last group has already been
        // spawned. Returning false here stops the base from reading GROUP at that index on this
        // turn.
        if (m_groupSpawnIndex == GROUP.Count)
        {
            SceneEngine_Play.getInstance().notifyStageClear();
            return false;
        }
        return true;
	}

    private void beginShowingBossWarning ()
    {
    	m_canShowBossWarning = true;
    	m_bossWarningTime = BOSS_WARNING_TIME;
    	ResidentPrefabs.getInstance().HUD_BOSS_WARNING.SetActive(true);
    	m_bossWarningStarted = true;
    	m_bossWarningWinkleTimer = BOSS_WARNING_WINKLE_INTERVAL;
    }
}
