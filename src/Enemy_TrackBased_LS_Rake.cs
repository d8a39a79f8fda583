/*
 * Follows its track and, only while on screen, drives a LoopedShootRake that fans bullets
 * DELTA_ANGLE apart. The fan is centred on the direction to the player taken at init. aim is
 * handed over as a callback that points StartingDir at the player's current position.
 */
using UnityEngine;

public class Enemy_TrackBased_LS_Rake : Enemy_TrackBased
{
	public int FIRST_SHOOT_LOOP_TIMES = -1;
	public int SECOND_SHOOT_LOOP_TIMES = 2;
	public float FIRST_SHOOT_INTERVAL = 5.0f;
	public float SECOND_SHOOT_INTERVAL = 0.5f;
	public float DELTA_ANGLE = 15;
	
	private LoopedShootRake m_shoot = new LoopedShootRake();
	
	public override void init ()
	{
		base.init ();
		
		m_shoot.init("EnemyWeapon", this.BULLET, transform, FIRST_SHOOT_LOOP_TIMES, SECOND_SHOOT_LOOP_TIMES, FIRST_SHOOT_INTERVAL, SECOND_SHOOT_INTERVAL, this, aim);
		m_shoot.DeltaAngle = DELTA_ANGLE;
		m_shoot.StartingDir = SceneEngine_Play.getInstance().getCurrentPlayer().position - transform.position;
		m_shoot.PlaySFXOnFirstLoopBasis = true;
		m_shoot.StartingDirAsMiddleAngle = true;
	}
	
	private void aim()
	{
		m_shoot.StartingDir = SceneEngine_Play.getInstance().getCurrentPlayer().position - transform.position;
	}
	
	public override void onUpdate ()
	{
		base.onUpdate ();
		
		// Off screen the shooter is not updated, so its timers pause.
		if (isInScreen ()) {
			m_shoot.onUpdate();
		}
	}
}
