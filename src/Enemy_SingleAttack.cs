/*
 * Runs an enemy through four states in turn. It moves along getNextPos until it drops below the
 * scene's rally point, then snaps to that height. It waits in PRE_SHOOT, and in SHOOT it fires
 * SA_BULLETS bullets m_intervalInOneTime apart. It repeats that up to SA_SHOOTS volleys with
 * m_intervalBetweenTimes between them, then leaves heading down. While waiting or shooting it can
 * sway sideways about its starting x. Subclasses hook in through onShoot(int), onGetToRallyPoint,
 * onEnterShoot and m_onShootComplete.
 */
using UnityEngine;

public class Enemy_SingleAttack : Enemy
{
	public bool SA_HOVERING;
	public bool SA_RANDOM_HOVERING_SPEED;
	
	protected enum State
	{
		GET_TO_RALLY_POINT,
		PRE_SHOOT,
		SHOOT,
		LEAVE
	};
	
	protected float m_shootTimer;
	protected State m_state;
	
	protected System.Action m_onShootComplete;
	
	public int SA_SHOOTS = 1;
	
	private int SA_BULLETS = 6;
	
	private float SA_INTERVAL_BETWEEN_TIMES = 0.2f;
	private float SA_INTERVAL_IN_ONE_TIME = 0.2f;
	
	public float SA_HOVERING_X_OFFSET = 5;
	public float SA_HOVERING_SPEED = 0.1f;
	public float SA_HOVERING_SPEED_MIN = 0.05f;
	public float SA_HOVERING_SPEED_MAX = 0.2f;
	
	protected float m_intervalInOneTime = 1.0f;
	protected float m_intervalBetweenTimes = 1.0f;
	protected int m_leftBulletsPerShoot = 1;
	protected int m_leftTimesShoot = 1;
	
	private float m_hoveringPivotX;
	private float m_hoveringDir = 1;
	private float m_hoveringOffset;
	
	public override void init ()
	{
		base.init ();

		m_state = State.GET_TO_RALLY_POINT;
		
		m_intervalInOneTime = SA_INTERVAL_IN_ONE_TIME;
		m_intervalBetweenTimes = SA_INTERVAL_BETWEEN_TIMES;
		m_leftTimesShoot = SA_SHOOTS;
		
		if (SA_HOVERING) {
			m_hoveringPivotX = transform.position.x;
			
			// Range(0, 2) > 1 picks either starting direction with about even odds.
			m_hoveringDir = UnityEngine.Random.Range(0.0f, 2.0f) > 1.0f? 1.0f: -1.0f;
			
			if (SA_RANDOM_HOVERING_SPEED) {
				SA_HOVERING_SPEED = UnityEngine.Random.Range(SA_HOVERING_SPEED_MIN, SA_HOVERING_SPEED_MAX);
			}
		}
	}

	/// <summary>
	/// The default forwards to the index-free onShoot, so subclasses that ignore the index need not
	/// override this.
	/// </summary>
	protected virtual void onShoot (int index) 
	{
		onShoot();
	}
	
	protected virtual void onGetToRallyPoint() 
	{
		
	}
	
	protected void initPreShootState()
	{
		m_state = State.PRE_SHOOT;
		transform.position = new Vector3(transform.position.x, SceneEngine_Play.getInstance().ENEMY_RALLY_POINT.position.y, transform.position.z);
		// While no volley has been used (count still equals SA_SHOOTS), the timer is 0, so the
		// first volley starts on the next update; otherwise it waits m_intervalBetweenTimes.
		m_shootTimer = (m_leftTimesShoot == SA_SHOOTS? 0: m_intervalBetweenTimes);
		
		onGetToRallyPoint ();
	}
	
	protected virtual void onEnterShoot ()
	{
		
	}
	
	public override void onUpdate ()
	{
		base.onUpdate ();
		
		// whether to do hovering at the end
		bool needHovering = false;
		
		Vector3 rallyPos = SceneEngine_Play.getInstance().ENEMY_RALLY_POINT.position;
		
		switch (m_state)
		{
		case State.GET_TO_RALLY_POINT:
			transform.position = getNextPos ();
			if (transform.position.y < rallyPos.y) {
				initPreShootState ();
			}
			break;
		case State.PRE_SHOOT:
			m_shootTimer -= Time.deltaTime;
			if (m_shootTimer <= 0) {
				if (m_leftTimesShoot > 0) {
					--m_leftTimesShoot;
					
					// The first bullet of a volley fires only after one m_intervalInOneTime has
					// passed.
					m_shootTimer = m_intervalInOneTime;
					m_state = State.SHOOT;
					m_leftBulletsPerShoot = SA_BULLETS;
					
					onEnterShoot();
				} else {
					m_state = State.LEAVE;
					
					// reset initial velocity
					setVelocity (Vector3.down);
				}
			}
			needHovering = true;
			break;
		case State.SHOOT:
			m_shootTimer -= Time.deltaTime;
			if (m_shootTimer <= 0) {
				if (m_leftBulletsPerShoot > 0) {
					// Index counts up from 0: with 6 bullets the calls get 0 through 5 in order.
					onShoot(SA_BULLETS - m_leftBulletsPerShoot);
					--m_leftBulletsPerShoot;
					m_shootTimer = m_intervalInOneTime;
				} else {
					m_shootTimer = m_intervalBetweenTimes;
					m_state = State.PRE_SHOOT;
					
					if (m_onShootComplete != null) {
						m_onShootComplete();
					}
				}
			}
			needHovering = true;
			break;
		case State.LEAVE:

			transform.position = getNextPos ();
			
			break;
		}
		
		// do hovering
		if (needHovering && SA_HOVERING) {
			// The offset moves a fixed step per frame, not scaled by time, and turns only once
			// past the limit. With speed 0.1 and limit 5 it can reach about 5.1 before heading
			// back.
			m_hoveringOffset += SA_HOVERING_SPEED * m_hoveringDir;
			if (m_hoveringOffset < -SA_HOVERING_X_OFFSET) {
				m_hoveringDir = -m_hoveringDir;
			} else if (m_hoveringOffset > SA_HOVERING_X_OFFSET) {
				m_hoveringDir = -m_hoveringDir;
			}
			
			transform.position = new Vector3(m_hoveringPivotX + m_hoveringOffset, transform.position.y, transform.position.z);
		}
	}

	void Update () {
		onUpdate ();
	}
}
