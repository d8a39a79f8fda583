/*
 * Challenge meteorite that moves like an enemy bullet and warns the player while it is still above
 * the screen. Each frame it scales its speed by the rush factor and moves. While above the top
 * edge it may drift toward the player's x and shows an exclamation mark 5 units below the top
 * edge. The mark blinks while the meteorite is above the warning point and jitters once it is
 * below it. When the meteorite crosses into the screen, the mark hides and the warning SFX plays.
 * Out of bounds it is deactivated, returned to its pool list or despawned to "EnemyWeapon".
 */
using UnityEngine;

public class Enemy_MeteoriteL_Challenge : BulletEnemy
{
	public float TRACE_SPEED = 0.15f;
	public float WARNING_RAND_OFFSET = 0.5f;
	
	private GameObject m_exclaimMark;
	private float m_blinkCD;
	private float m_rndOffsetX;
	private float m_rndOffsetY;
	
	public bool OrientPlayer
	{
		get;
		set;
	}
	
	void Awake ()
    {
		m_exclaimMark = transform.Find("ExclaimMark").gameObject;
		m_exclaimMark.SetActive(false);
		// The base speed is captured once, so the per-frame rush scaling multiplies this value
		// instead of compounding on itself.
		m_initSpeed = SPEED;
	}

	public override void init ()
	{
		base.init();
		
		m_isCollectedOnCollideWithPlayer = false;
		m_blinkCD = 0.0f;
		m_rndOffsetX = 0.0f;
		m_rndOffsetY = 0.0f;
	}
	
	protected override bool willingToHaveOwner ()
    {
    	return false;
    }

	void Update ()
    {
    	base.onUpdate();
    	
    	// adjust speed
		setSpeed(m_initSpeed * SceneEngine_Play.getInstance().RushFactor);

		// This is read before the move so that the SFX below plays only on the frame the meteorite
		// crosses the top edge.
		bool wasAboveScreen = transform.position.y > SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.y;
		transform.position = getNextPos();
		
		if (transform.position.y > SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.y)
		{
			if (OrientPlayer)
			{
				updateMeteoriteX();
			}
			
			m_rndOffsetX = 0.0f;
			m_rndOffsetY = 0.0f;
			
			if (transform.position.y > SceneEngine_Challenge.getInstance().METEORITE_WARNING_POINT.position.y)
			{
				m_blinkCD -= Time.deltaTime;
				if (m_blinkCD <= 0.0f)
				{
					m_blinkCD = 0.1f;
					m_exclaimMark.SetActive(!m_exclaimMark.activeSelf);
				}
			}
			else
			{
				m_exclaimMark.SetActive(true);
				// Below the warning point the mark moves by up to ±WARNING_RAND_OFFSET on each
				// axis every frame.
				m_rndOffsetX = UnityEngine.Random.Range(-WARNING_RAND_OFFSET, WARNING_RAND_OFFSET);
				m_rndOffsetY = UnityEngine.Random.Range(-WARNING_RAND_OFFSET, WARNING_RAND_OFFSET);
			}
			
			m_exclaimMark.transform.position = new Vector3(transform.position.x + m_rndOffsetX, SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.y - 5.0f + m_rndOffsetY, -5.0f);
			m_exclaimMark.transform.rotation = Quaternion.identity;
		}
		else
		{
			m_exclaimMark.SetActive(false);
			if (wasAboveScreen)
			{
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_METEORITE_WARNING, false);
			}
		}

		// out of bounds
		if (checkOutOfBounds())
        {
        	// Meteorites placed by EnemyGroup take this branch, which only deactivates them; that
        	// lets the group's all-inactive check despawn the group.
        	if (HasAffiliatedBulletPool)
        	{
				gameObject.SetActive(false);
			}
			else if (AffiliatedBulletPool != null)
			{
				gameObject.SetActive(false);
				AffiliatedBulletPool.Add(transform);
			}
			else
			{
				despawn("EnemyWeapon", transform);
			}
        }
    }
    
    /// <summary>
    /// A side edge counts only when the meteorite is moving toward it, so a meteorite past the left
    /// edge but moving right is kept.
    /// </summary>
    protected override bool checkOutOfBounds ()
    {
    	// y < bottom OR x < left OR x > right
		if ((transform.position.y < SceneEngine_Play.getInstance().SCREEN_RIGHT_BOTTOM.position.y - SCREEN_BOUNDS_BUFFER_SIZE) ||
			((m_velocity.x < 0.0f && transform.position.x < SceneEngine_Play.getInstance().SCREEN_LEFT_TOP.position.x - SCREEN_BOUNDS_BUFFER_SIZE) ||
			(m_velocity.x > 0.0f && transform.position.x > SceneEngine_Play.getInstance().SCREEN_RIGHT_BOTTOM.position.x + SCREEN_BOUNDS_BUFFER_SIZE)))
		{
			return true;	
		}
        return false;
    }
    
	private void updateMeteoriteX ()
	{
		Transform player = SceneEngine_Play.getInstance().getCurrentPlayer();
		float x = player.position.x - transform.position.x;
        // Moves a fixed step toward the player each frame, with the sign chosen by side; when the
        // x values are equal it steps right.
        float dif = TRACE_SPEED * Time.deltaTime * Actor.UNIFORM_TIME_FACTOR;
        if (x < 0.0f)
        {
        	dif = -dif;
		}
        transform.position = new Vector3(transform.position.x + dif, transform.position.y, transform.position.z);
	}
}
