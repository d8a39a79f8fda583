/*
 * Challenge boss that flies down to the rally point and then alternates the inherited potshot
 * attack with a volley of its own aimed at the player's row. BASE runs the base behaviour until
 * the base shoot finishes and calls onShootComplete. That leads to IDLE for 0.5 s, then SHOOT
 * fires one volley of three or two bullets, then IDLE2 lasts 1.5 s before returning to BASE. The
 * level comes from a shared spawn counter and sets HP and experience. On death it plays serial
 * explosions, broadcasts "boss_cleared", and spawns 30 coins or gems plus a special drop and
 * gears.
 */
using System;
using UnityEngine;

public class Enemy_AirshipB : Enemy_SA_Potshoot
{
	public Animator ANIMATOR;
	public float BULLET_OFFSET_Y = -8.0f;
	public ParticleSystem PS_SHOOT;

    private Floating m_floating = new Floating();
    
    private State2 m_state2;
    private float m_timer;
    private Vector3 m_shootPos;
    private bool m_initShootPos;
    
    private float m_left;
    private float m_top;
    private float m_interval;
    private bool m_getToRallyPoint;
    
    void Start ()
    {
    	// Takes the renderer from the first of these names found under the first child. If none is
    	// found, m_renderer keeps whatever value it already had.
    	string[] nameList = {"Bat_Boss", "Lizard", "Dragon01"};
    	Transform skin = transform.GetChild(0);
    	for (int i = 0; i < nameList.Length; i++)
    	{
    		Transform tr = skin.Find(nameList[i]);
    		if (tr != null)
    		{
    			m_renderer = tr.gameObject.GetComponent<SkinnedMeshRenderer>();
    			break;
    		}
    	}
    }
    
	public override bool sufferImmediateDeathMagic ()
	{
		return false;
	}
	
    protected override float onHandleHitDamage (float damage)
    {
    	return damage + damage;
    }
    
	/// <summary>
	/// Example: an addition of 20 multiplies the damage by 1.2. Additions at or below Epsilon, or
	/// an ELEMENT_TYPE of -1, leave the damage unchanged.
	/// </summary>
	protected override float onHandleElementDamage (float damage)
	{
		if (ELEMENT_TYPE != -1)
		{
			AttributeManager attr = AttributeManager.getInstance();
			float addition = attr.getElementDamageAddition(ELEMENT_TYPE);
			if (addition > Mathf.Epsilon)
			{
				damage *= 1.0f + addition * 0.01f;
			}
		}
		return damage;
	}

    protected override Transform getPrefabHP ()
    {
        return SceneEngine_Play.getInstance().BOSS_HP;
    }
    
    protected override int startLevel ()
    {
    	return 1;
	}
	
    protected override int endLevel ()
    {
    	return 35;
	}
	
    // non-action
    protected override void onInitAttributes ()
    {
    	AttributeManager attributeManager = AttributeManager.getInstance();
    	SceneEngine_Play scene = SceneEngine_Play.getInstance();
    	
    	// The pre-increment makes the first boss number 1, which gets startLevel. Example: with 5
    	// bosses the third gets 2 * 34 / 5 + 1 = 14 in integer division; the fifth and later get
    	// 35.
    	int spawnCounter = ++attributeManager.BossSpawnCounter;
    	int bossCount = scene.BossCount;
    	LV = 0;
    	if (spawnCounter >= bossCount)
        {
            LV = 35; // last bosses should have same level
        }
    	else
        {
            LV = (spawnCounter - 1) * (endLevel() - startLevel()) / bossCount + startLevel();
        }
		
        MAX_HP = attributeManager.getBossHP(LV);
        EXP = attributeManager.getBossExp(LV);
    }

    public override void init ()
    {
        base.init();
        
        m_spawnOffset = new Vector3(0.0f, BULLET_OFFSET_Y, -1.0f);
        
        m_floating.init();
        m_initShootPos = false;
        // This callback connects the base shoot cycle to this class's state machine; without it
        // BASE would never give way to IDLE.
        m_onShootComplete = onShootComplete;
        m_state2 = State2.BASE;
        
        m_left = SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.x;
        m_top = SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.y;
        m_interval = SceneEngine_Play.getInstance().ChallengeEnemyInterval;
        m_getToRallyPoint = false;
        
        EXPLODE = SceneEngine_Play.getInstance().EXPLODE_BOSS;
    }

    protected override void onEnterShoot ()
    {
		PS_SHOOT.Play();
    }
    
    protected override void onSpawnSpecial ()
	{
		int specialId = Inventory.getInstance().BossSpecialDrop;
		int gearId = Inventory.getInstance().BossGearDrop;
		onSpawnSpecial(specialId, gearId);
		
		int lv = AttributeManager.getInstance().getLevel();
		if (lv == 0)
		{
			return;
		}
		// boss_drop_a caps the total number of gears, scaled by boss level over player level. One
		// is subtracted because a gear was already spawned above. Example: cap 3, LV 14, player
		// level 20 gives min(3, 42 / 20 = 2) = 2, so one extra gear. A result of 0 or less spawns
		// no extras.
		int extraGearCount = Mathf.Min((int) GameDataCenter.D["boss_drop_a"], LV * (int) GameDataCenter.D["boss_drop_a"] / lv);
		extraGearCount -= 1;
		for (int i = 0; i < extraGearCount; i++)
		{
			gearId = Inventory.getInstance().BossGearDrop;
			onSpawnSpecial(-1, gearId);
		}
    }

    public override void onUpdate ()
    {
    	if (!m_getToRallyPoint)
    	{
			Vector3 nextPos = getNextPos();
			// On the frame the next position would fall below the rally point, the boss stays
			// where it is and enters the base pre-shoot state.
			if (nextPos.y < SceneEngine_Play.getInstance().ENEMY_RALLY_POINT.position.y)
			{
				m_getToRallyPoint = true;
				initPreShootState();
				m_state2 = State2.BASE;
				ANIMATOR.SetInteger("State", 1);
			}
			else
			{
	        	transform.position = nextPos;
	        }
		}
        // base
		else if (m_state2 == State2.BASE)
        {
        	base.onUpdate();
        }
        // idle
        else if (m_state2 == State2.IDLE)
        {
        	m_timer -= Time.deltaTime;
        	if (m_timer <= 0.0f)
        	{
        		m_state2 = State2.SHOOT;
			}
			
			updateShowingDamagedColor();
        	updateExtraDamage();
        }
        // shot
        else if (m_state2 == State2.SHOOT)
        {
    		// A coin flip chooses between three bullets aimed at the centres of columns 0, 2 and 4
    		// on the player spawn row, or two bullets at columns 1 and 3. Example: left -10,
    		// interval 4 gives targets at x -8, 0, 8 or at -4, 4.
    		if (UnityEngine.Random.Range(0, 2) == 0)
        	{
	        	for (int i = 0; i < 3; i++)
	        	{
	        		Transform b = allocateBullet(false);
	        		Vector3 v = new Vector3(m_left + m_interval * 2 * i + (m_interval * 0.5f), SceneEngine_Play.getInstance().PLAYER_SPAWN_POINT.position.y, SceneEngine_Play.getInstance().getCurrentPlayer().transform.position.z);
		        	updateBulletVelocity(b, v);
	        	}	
			}
			else
			{
        		Transform b1 = allocateBullet(false);
        		Vector3 v1 = new Vector3(m_left + m_interval + (m_interval * 0.5f), SceneEngine_Play.getInstance().PLAYER_SPAWN_POINT.position.y, SceneEngine_Play.getInstance().getCurrentPlayer().transform.position.z);
	        	updateBulletVelocity(b1, v1);
        		
        		Transform b2 = allocateBullet(false);
        		Vector3 v2 = new Vector3(m_left + m_interval * 3 + (m_interval * 0.5f), SceneEngine_Play.getInstance().PLAYER_SPAWN_POINT.position.y, SceneEngine_Play.getInstance().getCurrentPlayer().transform.position.z);
	        	updateBulletVelocity(b2, v2);
			}

    		AudioPlayer.getInstance().playSFX(SHOOT_SFX, false);
        	enterIdleState();
        	
			updateShowingDamagedColor();
        	updateExtraDamage();
        }
        // idle2
        else if (m_state2 == State2.IDLE2)
        {
        	m_timer -= Time.deltaTime;
        	if (m_timer <= 0.0f)
        	{
        		m_state2 = State2.BASE;
        		ANIMATOR.SetInteger("State", 1);
			}
			
			updateShowingDamagedColor();
        	updateExtraDamage();
        }
    }
    
    /// <summary>
    /// Puts the animator in transitionState; IDLE2 sets it back to 1 when its 1.5 s timer runs out.
    /// </summary>
    private void enterIdleState (int transitionState = 2)
    {
    	m_state2 = State2.IDLE2;
    	ANIMATOR.SetInteger("State", transitionState);
    	m_timer = 1.5f;
    }
    
    private void updateBulletVelocity (Transform bullet, Vector3 dest)
    {
    	// Only the direction from the boss to the target is used here; the bullet speed is set by
    	// updateBulletDirectionAndSpeed.
    	m_aimingDir = dest - transform.position;
    	BulletEnemy bulletScript = bullet.gameObject.GetComponent<BulletEnemy>();
    	Vector3 dir = m_aimingDir.normalized;
    	bulletScript.init();
        bulletScript.setVelocity(dir);
        updateBulletDirectionAndSpeed(bulletScript);
    }
    
    protected override void doExplode ()
    {
    	SceneEngine_Play.getInstance().playSerialExplosionsEffect(EXPLODE, transform.position, 1.0f, 0.125f, 10.0f);
    	SceneEngine_Play.getInstance().shakeScreen(0.4f);
    	DialogMgr.getInstance().broadcastEvent("boss_cleared", null);
    }
    
    private void onShootComplete ()
    {
    	m_state2 = State2.IDLE;
    	m_timer = 0.5f;
    }
    
    protected override bool checkProbSpeicalDrop ()
    {
    	return true;
    }
    
    protected override bool checkProbGearDrop ()
    {
    	return true;
    }
    
	protected override void onSpawnBonus ()
	{
		for (int i = 0; i < 30; i++)
		{
			BonusEntity_Score bonus = onSpawnCoinOrGem();
			bonus.setSpeed(UnityEngine.Random.Range(-0.45f, 0.45f), UnityEngine.Random.Range(bonus.INIT_Y_SPEED * 2, bonus.INIT_Y_SPEED * 2.5f));
		}
		onSpawnSpecial();
	}
    
    private enum State2
    {
        BASE,
        IDLE,
        SHOOT,
        IDLE2
    }
}
