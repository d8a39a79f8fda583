using UnityEngine;

/// <summary>
/// Single-attack enemy that fires one bullet per shot at the player, alternating left and right of
/// the muzzle.
/// </summary>
public class Enemy_SA_Potshoot : Enemy_SingleAttack
{
	public float ANGLE_RANGE = 45;
	public bool DYNAMIC_AIMING;
	
	/// <summary>
	/// Sign of x flips after every allocation, so successive bullets alternate between -5 and +5 on
	/// x.
	/// </summary>
	private Vector3 m_shootOffset2 = new Vector3(-5, 0, 0);
	protected Vector3 m_aimingDir;
	
	protected override void onGetToRallyPoint ()
	{
		m_aimingDir = SceneEngine_Play.getInstance ().getCurrentPlayer().transform.position - transform.position;
	}
	
	/// <summary>
	/// The offset flips even when the pool is empty and null is returned, so a failed allocation
	/// still advances the alternation.
	/// </summary>
	protected Transform allocateBullet(bool plusOffset2 = true)
	{
		Transform bullet = null;
		// bullet pool
		if (USE_BULLET_POOL) 
		{
			if (m_bulletPool.Count <= 0) {
				return null;
			}
			bullet = m_bulletPool[0];
			m_bulletPool.RemoveAt(0);
			bullet.gameObject.SetActive(true);
			bullet.position = transform.position + m_shootOffset;
			if (plusOffset2) {
				bullet.position += m_shootOffset2;
			}
		} else {
			bullet = spawn ("EnemyWeapon", BULLET, transform.position + m_shootOffset + (plusOffset2 ? m_shootOffset2 : Vector3.zero));
		}
		
		m_shootOffset2.x = -m_shootOffset2.x;
		
		return bullet;
	}
	
	protected override void onShoot (int index)
	{
		Transform bullet = allocateBullet ();
		if (bullet == null) {
			return;
		}
		
		BulletEnemy bulletAI = bullet.gameObject.GetComponent<BulletEnemy>();
				
		// randomAngle lies in [-ANGLE_RANGE/2, ANGLE_RANGE/2), e.g. -22.5 to 22.5 for 45, and turns
		// dir by that much.
		float randomAngle = Random.value * ANGLE_RANGE - ANGLE_RANGE * 0.5f;
		Quaternion rotation = Quaternion.Euler(0, 0, randomAngle);
		
		// Dynamic aim is taken from the bullet's own position, so the side offset does not skew the
		// shot; otherwise the aim taken at the rally point stays.
		if (DYNAMIC_AIMING) {
			m_aimingDir = SceneEngine_Play.getInstance ().getCurrentPlayer().transform.position - bullet.position;
		}
		
		Vector3 dir = rotation * m_aimingDir.normalized;
		
		bulletAI.init();
		bulletAI.setVelocity (dir);
		updateBulletDirectionAndSpeed(bulletAI);
		
		AudioPlayer.getInstance().playSFX(SHOOT_SFX, false);
	}	
}
