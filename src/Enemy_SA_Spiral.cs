/*
 * Fires a spiral: the base class's shoot cycle calls onShoot with a rising index, and each call
 * spawns one bullet whose heading turns ANGLE_INCREMENT degrees further clockwise than the last.
 */
using UnityEngine;

public class Enemy_SA_Spiral : Enemy_SingleAttack
{
	public float INITIAL_ANGLE = 10;
	public float ANGLE_INCREMENT = 10;
	
	public override void init ()
	{
		base.init ();
		
		// Set after base.init so these timings replace the ones the base copies in.
		m_intervalInOneTime = 0.1f;
		m_intervalBetweenTimes = 1.0f;
		m_leftTimesShoot = 1;
	}
	
	protected override void onShoot (int index)
	{
		Transform b0 = spawn("EnemyWeapon", BULLET, transform.position);

		BulletEnemy bulletAI = b0.gameObject.GetComponent<BulletEnemy>();
		bulletAI.init();
		bulletAI.SPEED = 0.4f;
		
		// With the defaults, index 0 gives -10 degrees (just below +x) and index 2 gives -30.
		float tmpAngle = -index * ANGLE_INCREMENT - INITIAL_ANGLE;
		
		float x0 = Mathf.Cos(Mathf.Deg2Rad * tmpAngle);
		float y0 = Mathf.Sin(Mathf.Deg2Rad * tmpAngle);
		
		bulletAI.setVelocity(new Vector3(x0, y0, 0));
		
		updateBulletDirectionAndSpeed(bulletAI);
		
		AudioPlayer.getInstance().playSFX(SHOOT_SFX, false);
	}
}
