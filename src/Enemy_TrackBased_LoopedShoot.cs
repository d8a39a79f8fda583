/*
 * Follows its track and fires timed bursts through LoopedShoot. The shooter is updated only while
 * the enemy is on screen, so its timers freeze off screen.
 */
using UnityEngine;

public class Enemy_TrackBased_LoopedShoot : Enemy_TrackBased
{
	/// <summary>
	/// -1 means unlimited bursts, because LoopedShoot only counts down positive values.
	/// </summary>
	public int FIRST_SHOOT_LOOP_TIMES = -1;
	public int SECOND_SHOOT_LOOP_TIMES = 2;
	public float FIRST_SHOOT_INTERVAL = 5.0f;
	public float SECOND_SHOOT_INTERVAL = 0.5f;
	
	private LoopedShoot m_shoot = new LoopedShoot();
	
	public override void init ()
	{
		base.init ();
		
		m_shoot.init("EnemyWeapon", this.BULLET, transform, FIRST_SHOOT_LOOP_TIMES, SECOND_SHOOT_LOOP_TIMES, FIRST_SHOOT_INTERVAL, SECOND_SHOOT_INTERVAL, this);
	}
	
	public override void onUpdate ()
	{
		base.onUpdate ();
		
		if (isInScreen ()) {
			m_shoot.onUpdate();
		}
	}	
}
