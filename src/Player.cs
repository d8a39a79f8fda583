/*
 * Drives the player ship. Drag input picks a destination; each frame the ship eases toward it,
 * tilts toward the direction of movement, is clamped inside the play area and is published to the
 * PlayMaker global playerPos. Enemies and enemy bullets cost HP unless the invincibility timer is
 * running, gems add coins, and bonus entities are collected. Update also counts down the
 * invincibility and red hit-indicator timers and sets the magnet pickup range. Subclasses supply
 * shooting through switchOnShooting and switchOffShooting and may override locate to change how
 * the clamped position is applied.
 */
using UnityEngine;
using System.Collections.Generic;

using HutongGames.PlayMaker;

public class Player : Actor
{
    // =====================
    //  Inspector Variables
    // =====================

    public Camera CAMERA = null;
    /// <summary>
    /// Update overwrites this every frame while a SceneEngine_Play exists, so the inspector value
    /// only matters without one.
    /// </summary>
    public float SQR_DRAW_DIST = 100f;/* 在二維空間上的距離平方 */

    /// <summary>
    /// 砲火間隔，單位：秒
    /// </summary>
    public float bulletSpawnInterval = 0.5f;

    public float INVINCIBLE_TIME_ON_DAMAGE;
    public float INVINCIBLE_BLINK_TOGGLE_TIME;
    public Renderer RENDERER;

    // =======================
    //  Member Variables
    // =======================
    private bool m_inputEnabled = false;
    protected bool m_isDragging;						//!< 滑鼠是否按下未放開的狀態
    protected Vector3 m_touchDownInputWorldPos;			//!< 按下滑鼠後的Unity全域空間座標
    protected Vector3 m_touchDownPlayerPos;				//!< 按下滑鼠前的玩家區域空間座標

    private Vector3 m_traceVelocity = Vector3.zero;		//!< 追蹤目的地用的速度
    protected Vector3 m_curDstPos = new Vector3();		//!< 目的地座標

    /// <summary>
    /// PlayerA fills index 0 with bullets for the current weapon level and index 1 with bullets for
    /// the power-star level.
    /// </summary>
    protected System.Collections.Generic.List<Transform>[] m_bullets = new List<Transform>[2];	//! 子彈群，
    protected GameDataCenter m_dataCenter = null;

    protected float m_leftInvincibleTime = 0f;	//!< 尚存之無敵時間
    protected float m_invincibleBlinkTimer = 0f;

    /**
     * \brief It's a counter. Try detect m_showHitIndicatorTime>0?, set textures on. m_showHitIndicatorTime-=deltaTime; If m_showHitIndicatorTime==0, set the textures off
     * */
    private float m_showHitIndicatorTime = 0f;

    // 轉彎用
    private float m_angleVelocity = 0f;
    private float m_destRollAngle = 0f;
    private float m_rollAngle = 0f;

    /// <summary>
    /// Horizontal margin that traceDestPosition keeps from each screen edge; reset sets it.
    /// </summary>
    private float m_xBoundsBuffer = 0f;

    public virtual void switchOnShooting()
    {
    }

    public virtual void switchOffShooting()
    {
        // Throws unless a subclass overrides it; PlayerA and PlayerB both do.
        throw new System.Exception(string.Empty);
    }

    /// <summary>
    /// Reset / Initialize ... etc.
    /// </summary>
    public void reset()
    {
        m_traceVelocity = Vector3.zero;
        m_isDragging = false;
        
        if (SceneEngine_Play.getInstance().IS_CHALLENGE_MODE)
        {
            // Example: a challenge enemy interval of 20 keeps the ship 2 units away from each side
            // edge.
            m_xBoundsBuffer = SceneEngine_Play.getInstance().ChallengeEnemyInterval * 0.1f; // a heuristic
        }
        else
        {
            m_xBoundsBuffer = 0f;
        }
    }

    /// <summary>
    /// Set the ultimate destination to where the user directly want
    /// </summary>
    public void setCurDestPos(Vector3 destPos)
	{
		m_curDstPos = destPos;
	}

    public void giveInvincibleTime()
    {
        giveInvincibleTime(INVINCIBLE_TIME_ON_DAMAGE);
    }

    public void giveInvincibleTime(float time)
    {
        // Never shortens a running window. Example: 1.5 s left and a 1 s grant keeps 1.5 s.
        m_leftInvincibleTime = Mathf.Max(m_leftInvincibleTime, time);

        // The speed-line effect stays on until Update sees the timer run out.
        SceneEngine_Play.getInstance().POWERUP_RUSH_SPEEDLINE_SPRAY.SetActive(true);
    }

    public void setInputEnabled(bool enabled)
    {
        m_inputEnabled = enabled;
    }

    public override void onCollide(GameObject collider, Vector3 contactPos)
    {
        if (collider.tag == "Enemy" || collider.tag == "EnemyBullet")/* Enemy Hits By BulletPlayer transform too, should be handled by onCollide method of Enemy */
        {
            // Hits are ignored once HP is at zero, so a dead player takes no further damage.
            if (m_dataCenter.PlayerCurrentHP > 0)
            {
                // Player受傷進入無敵時間
                if (m_leftInvincibleTime > 0f)
                    return;

                Actor enemy = collider.GetComponent<Actor>();
                if (enemy == null)
                    enemy = collider.transform.parent.GetComponent<Actor>();

                m_dataCenter.PlayerCurrentHP = m_dataCenter.PlayerCurrentHP - enemy.DAMAGE;

                if (m_dataCenter.PlayerCurrentHP <= 0)
                {
                    onPlayerDie();
                }
                else // Not Dead
                {
                    onPlayerGetDamaged();
                }

                // Update shows the hit indicator until this 0.2 s runs down.
                m_showHitIndicatorTime = 0.2f; // 轉紅一陣子

                SceneEngine_Play.getInstance().updateSubstituteIcon();
            }
        }
        else if (collider.tag == "BonusEntity")
        {
            BonusEntity bonus = collider.GetComponent<BonusEntity>();
            bonus.onGetBonus();
        }
        else if (collider.tag == "GemRed")
        {
            GameDataCenter.getInstance().CoinsCurLevel += 10;

            // PlayerType 1 gets each gem's coins twice, e.g. 20 for a red gem instead of 10.
            if (GameDataCenter.getInstance().PlayerType == 1)
                GameDataCenter.getInstance().CoinsCurLevel += 10;
        }
        else if (collider.tag == "GemGreen")
        {
            GameDataCenter.getInstance().CoinsCurLevel += 20;

            if (GameDataCenter.getInstance().PlayerType == 1)
                GameDataCenter.getInstance().CoinsCurLevel += 20;
        }
        else if (collider.tag == "GemBlue")
        {
            GameDataCenter.getInstance().CoinsCurLevel += 30;

            if (GameDataCenter.getInstance().PlayerType == 1)
                GameDataCenter.getInstance().CoinsCurLevel += 30;
        }
    }

    private void genPlayerExplosion(Transform explosion)
    {
        Transform vfx = spawn("Effect", explosion, this.transform.position);
        vfx.position = vfx.position + Vector3.back * 5f;

        ParticleSystem ps = vfx.gameObject.GetComponent<ParticleSystem>();
        ps.Play();
    }

    private void onPlayerDie()
    {
        genPlayerExplosion(SceneEngine_Play.getInstance().EXPLODE_PLAYER);
        gameObject.SetActive(false);

        SceneEngine_Play.getInstance().onPlayerDieWithoutLeftLives();
        AudioPlayer.getInstance().playVoice(GameDataCenter.getInstance().PlayerType, 5);
    }

    private void onPlayerGetDamaged()
    {
        giveInvincibleTime(INVINCIBLE_TIME_ON_DAMAGE);
        AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_HIT_PLAYER, false);
        genPlayerExplosion(SceneEngine_Play.getInstance().EXPLODE_PLAYER_REVIVE);
    }

    // Less efficient, but safer. Just in case, they are already too near at the very begining
    void OnCollisionStay(Collision collision)
    {
        // Reruns the enter logic on every physics step while touching, so an overlap that already
        // exists still registers. Repeated damage is held back only by the invincibility window.
        OnCollisionEnter(collision);
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first contact point is passed on.
        ContactPoint contact = collision.contacts[0];

        // Note: Collider 的 tag field 比 Collider 上的 GameObject 的 tag field 要來的優先
        GameObject collider = collision.collider.gameObject;
        if (collider.tag == "Enemy")
        {
            // 碰撞發生，通知自己and碰撞對象 (都處理)
            GameObject self = gameObject;
            Actor actor = self.GetComponent<Actor>();
            // Both sides are told about the collision; the enemy's own damage handling lives in
            // its onCollide.
            actor.onCollide(collider, contact.point);

            Actor enemy = collider.GetComponent<Actor>();
            if (enemy != null)
                enemy.onCollide(self, contact.point);
        }
        else if (collider.tag == "BonusEntity")
        {
            // 碰撞發生，通知自己and碰撞對象 (都處理)
            GameObject self = gameObject;
            Actor actor = self.GetComponent<Actor>();
            actor.onCollide(collider, contact.point);

            BonusEntity bonus = collider.GetComponent<BonusEntity>();
            bonus.onCollide(self, contact.point);
        }
    }

    // ============
    // Life Cycle
    // ============

    void Start()
    {
        m_dataCenter = GameDataCenter.getInstance();
    }
    
    void Update()
    {
        // 遊戲暫停時不接收滑鼠輸入
        if (Time.timeScale < 0.1f)
            return; //DialogBase會將Time.timeScale設為極小值
        

        // 偵測滑鼠輸入
        if (m_inputEnabled)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A press over UI panels does not start a drag.
                if (!isInInvalidArea(Input.mousePosition))
                {
                    m_isDragging = true;
                    // The ship's position and the pointer's world position are recorded at press
                    // time; later frames move the ship by the pointer's offset from this start.
                    m_touchDownPlayerPos = transform.localPosition;
                    m_touchDownInputWorldPos = CAMERA.ScreenToWorldPoint(Input.mousePosition);
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_isDragging = false;
            }

            if (m_isDragging && !isInInvalidArea(Input.mousePosition) && CAMERA != null)
            {
                // 發生滑動行為，使用UnityEngine.Camera的ScreenToWorldPoint方法來將滑鼠座標轉換成3D空間中的座標
                Vector3 deltaValue = CAMERA.ScreenToWorldPoint(Input.mousePosition) - m_touchDownInputWorldPos;
                
                if (SceneEngine_Play.getInstance() != null 
                    && SceneEngine_Play.getInstance().IS_CHALLENGE_MODE)
                {
                    // Challenge mode allows horizontal movement only.
                    deltaValue.y = 0f;
                }

                // Example: press at world x 2, drag to x 5, ship started at x 1, so the
                // destination x is 4.
                m_curDstPos = m_touchDownPlayerPos + deltaValue;
            }

            // Runs every frame while input is enabled, even without a drag, so the ship keeps
            // easing toward the last destination.
            traceDestPosition();
        }

        if (m_leftInvincibleTime > 0)
        {
            m_leftInvincibleTime -= Time.deltaTime;

            if (m_leftInvincibleTime < 0)
            {
                // Clamps to zero and restores the renderer so the ship is visible once the window
                // ends.
                m_leftInvincibleTime = 0;
                RENDERER.enabled = true; /* Back to Player colored */

                SceneEngine_Play.getInstance().POWERUP_RUSH_SPEEDLINE_SPRAY.SetActive(false);
            }
        }

        if (m_showHitIndicatorTime > 0f)
        {
            ResidentPrefabs.getInstance().HUD_PLAY_HIT_INDICATOR.SetActive(true);

            m_showHitIndicatorTime -= Time.deltaTime;
            if (m_showHitIndicatorTime < 0f)
            {
                m_showHitIndicatorTime = 0f;
                ResidentPrefabs.getInstance().HUD_PLAY_HIT_INDICATOR.SetActive(false);
            }
        }

        if (SceneEngine_Play.getInstance() != null)
        {
            float powerupMagnetTime = SceneEngine_Play.getInstance().MagnetEffectTime;
            if (powerupMagnetTime > 0f)
            {
                // While the magnet effect runs, the pickup range is the base distance factor times
                // the magnet factor.
                SQR_DRAW_DIST = SceneEngine_Play.getInstance().MagnetDistanceFactor * SceneEngine_Play.getInstance().MagnetFactor;
            }
            else
            {
                SQR_DRAW_DIST = SceneEngine_Play.getInstance().MagnetDistanceFactor;
            }
        }
    }

    private Vector2 m_playerPos = Vector2.zero;

    bool isInInvalidArea(Vector2 p)
    {
        if (ResidentPrefabs.getInstance() == null)
            return false;

        // Casts from the first resident camera; a hit on an object named "Scroll View" or
        // "ConsumableItemPanel" marks the point as UI.
        Ray ray = ResidentPrefabs.getInstance().CAMERAS[0].ScreenPointToRay(p);
        RaycastHit hit;
		if ( Physics.Raycast(ray, out hit) )
		{
			string name = hit.transform.gameObject.name;
			if ( name == "Scroll View" || name == "ConsumableItemPanel" )
			{
				return true;
			}
		}
		return false;
    }

    protected void traceDestPosition()
	{
		// Eases toward the destination with a 0.06 s smoothing time, carrying velocity between
		// frames in m_traceVelocity.
		transform.position = Vector3.SmoothDamp(transform.position, m_curDstPos, ref m_traceVelocity, 0.06f);

		// 轉彎演出
		float diff = transform.position.x - m_curDstPos.x;
		// Example: ship at x 0 and destination x 2 gives diff -2 and a target angle of -15. Within
		// 0.1 of the target the ship levels out.
		if ( diff < -0.1 )
		{
			m_destRollAngle = -15f;
		}
		else if ( diff > 0.1 )
		{
			m_destRollAngle = 15f;
		}
		else
		{
			m_destRollAngle = 0f;
		}

		m_rollAngle = Mathf.SmoothDamp(m_rollAngle, m_destRollAngle, ref m_angleVelocity, 0.1f);
		// Keeps the current x rotation and applies the smoothed angle about the y axis.
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, m_rollAngle, 0f);

		// 限定上下左右滑動範圍
        float x;
		float leftBound = SceneEngine_Playable.CurrentScene.SCREEN_LEFT_TOP.position.x;
		float rightBound = SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position.x;
		float upperBound = SceneEngine_Playable.CurrentScene.SCREEN_LEFT_TOP.position.y;
		float lowerBound = SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position.y;
		
		x = transform.localPosition.x;
		float y = transform.localPosition.y;
		
		// Example: leftBound -10 with a buffer of 2 stops the ship at x -8.
		if ( x < leftBound + m_xBoundsBuffer )
		{
			x = leftBound + m_xBoundsBuffer;
		}
		else if ( x > rightBound - m_xBoundsBuffer )
		{
			x = rightBound - m_xBoundsBuffer;
		}
		
		if ( y < lowerBound )
		{
			y = lowerBound;
		}
		else if ( y > upperBound )
		{
			y = upperBound;
		}
		
		// The clamped values go through locate, so subclasses decide which coordinates are used.
		locate(x, y);

        // 修正 Global
        FsmVector2 thisPlayerPos = FsmVariables.GlobalVariables.GetFsmVector2("playerPos");
        // Publishes the world position to the PlayMaker global playerPos every frame the ship
        // moves.
        m_playerPos.x = transform.position.x;
        m_playerPos.y = transform.position.y;
        thisPlayerPos.Value = m_playerPos;
	}

    protected virtual void locate(float x, float y)
    {
        // Pins the base ship at a fixed local y of -27 and keeps its z, so only the clamped x
        // takes effect. The clamped y only matters in overrides such as PlayerDesign.
        transform.localPosition = new Vector3(x, -27f, transform.localPosition.z);
    }
}
