/*
 * Flies its track through the base class and counts a timer down from TB_TRACK_DURATION. Once the
 * timer falls below TB_TIME_TO_BEGIN_SHOOT, every update calls onTimeout, which fires
 * TB_SHOOTER_SHOOTS bullets TB_SHOOTER_SHOOT_INTERVAL apart. With the defaults 10 and 5, shooting
 * starts about 5 seconds after init.
 */
using UnityEngine;

public class Enemy_TB_Shooter : Enemy_TrackBased
{
	public int TB_SHOOTER_SHOOTS = 1;
	public float TB_TIME_TO_BEGIN_SHOOT = 5.0f;
	public float TB_SHOOTER_SHOOT_INTERVAL = 0.05f;

	private int m_leftShoots;
	private float m_leftTime2BeginShoot;
	private float m_time2ShootSinceBeginShoot;
	
	public override void init ()
	{
		base.init ();
		
		m_leftShoots = TB_SHOOTER_SHOOTS;
		m_leftTime2BeginShoot = TB_TRACK_DURATION;
		m_time2ShootSinceBeginShoot = TB_SHOOTER_SHOOT_INTERVAL;
	}
	
	public override void onUpdate ()
	{
		base.onUpdate ();
		
		if (m_leftTime2BeginShoot < TB_TIME_TO_BEGIN_SHOOT) {
			onTimeout ();
		} else {
			m_leftTime2BeginShoot -= Time.deltaTime;
		}
	}
	
	public override void onShoot ()
	{
		Transform bullet = spawn ("EnemyWeapon", BULLET, transform.position);
		BulletEnemy bulletAI = bullet.gameObject.GetComponent<BulletEnemy>();
		bulletAI.init();
		updateBulletDirectionAndSpeed(bulletAI);
		
		AudioPlayer.getInstance().playSFX(SHOOT_SFX, false);
	}
	
	protected virtual void onTimeout()
	{
		if (m_leftShoots <= 0) {
			return;
		}
		
		// The countdown starts at one full interval, so even the first shot waits that long after
		// shooting begins.
		if (m_time2ShootSinceBeginShoot <= 0) {
			onShoot();
			m_time2ShootSinceBeginShoot = TB_SHOOTER_SHOOT_INTERVAL;
			--m_leftShoots;
		} else {
			m_time2ShootSinceBeginShoot -= Time.deltaTime;
		}
	}
}
