using UnityEngine;

/// <summary>
/// Single-attack enemy whose shot is a fixed pattern picked by STYLE: 0 fires two parallel bullets
/// straight down, 1 fires a three-way fan. Any other STYLE fires nothing but still plays the sound.
/// </summary>
public class Enemy_SA_Barrage : Enemy_SingleAttack
{
	public int STYLE;
	public float BULLET_DISTANCE_INTERVAL = 1;
	
	/// <summary>
	/// Unit vectors 15 degrees either side of straight down (-90), used as the outer bullets of the
	/// STYLE 1 fan.
	/// </summary>
	private float x0 = Mathf.Cos(-75.0f * Mathf.Deg2Rad);
	private float y0 = Mathf.Sin(-75.0f * Mathf.Deg2Rad);
	private float x1 = Mathf.Cos(-105.0f * Mathf.Deg2Rad);
	private float y1 = Mathf.Sin(-105.0f * Mathf.Deg2Rad);
	
	/// <summary>
	/// Takes a bullet from the pool when pooling is on, otherwise spawns one. Returns null when the
	/// pool is empty.
	/// </summary>
	private Transform spawnBullet(Vector3 pos)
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
			bullet.position = pos;
		} else {
			bullet = spawn ("EnemyWeapon", BULLET, pos);
		}
		return bullet;
	}

	protected override void onShoot (int index) 
	{
		if (STYLE == 0) {
			// Bullets sit BULLET_DISTANCE_INTERVAL to each side of the enemy, e.g. 1 unit apart
			// from centre gives 2 units between them. Both must be in the pool before either is
			// taken, or the first would be left active and never initialised.
			if (USE_BULLET_POOL && m_bulletPool.Count < 2) {
				return;
			}
			Transform bullet0 = spawnBullet(transform.position + Vector3.left * BULLET_DISTANCE_INTERVAL);
			if (bullet0 == null) {
				return;
			}
			Transform bullet1 = spawnBullet(transform.position + Vector3.right * BULLET_DISTANCE_INTERVAL);
			if (bullet1 == null) {
				return;
			}
			
			BulletEnemy bulletAI = bullet0.gameObject.GetComponent<BulletEnemy>();
			bulletAI.init();
			bulletAI.SPEED = 0.5f;
			bulletAI.setVelocity(Vector3.down);
			updateBulletDirectionAndSpeed(bulletAI);
			
			bulletAI = bullet1.gameObject.GetComponent<BulletEnemy>();
			bulletAI.init();
			bulletAI.SPEED = 0.5f;
			bulletAI.setVelocity(Vector3.down);
			updateBulletDirectionAndSpeed(bulletAI);	
		} 
		else if (STYLE == 1)
		{
			// All three bullets must be in the pool before any is taken, so a short pool aborts
			// the whole fan.
			if (USE_BULLET_POOL && m_bulletPool.Count < 3) {
				return;
			}
			Transform bullet0 = spawnBullet(transform.position);
			if (bullet0 == null) {
				return;
			}
			Transform bullet1 = spawnBullet(transform.position);
			if (bullet1 == null) {
				return;
			}
			Transform bullet2 = spawnBullet(transform.position);
			if (bullet2 == null) {
				return;
			}
			
			BulletEnemy bulletAI = bullet0.gameObject.GetComponent<BulletEnemy>();
			bulletAI.init();
			bulletAI.SPEED = 0.5f;
			bulletAI.setVelocity(new Vector3(x0, y0, 0));
			updateBulletDirectionAndSpeed(bulletAI);
			
			bulletAI = bullet1.gameObject.GetComponent<BulletEnemy>();
			bulletAI.init();
			bulletAI.SPEED = 0.5f;
			bulletAI.setVelocity(Vector3.down);
			updateBulletDirectionAndSpeed(bulletAI);	
			
			bulletAI = bullet2.gameObject.GetComponent<BulletEnemy>();
			bulletAI.init();
			bulletAI.SPEED = 0.5f;
			bulletAI.setVelocity(new Vector3(x1, y1, 0));
			updateBulletDirectionAndSpeed(bulletAI);
		}

		AudioPlayer.getInstance().playSFX(SHOOT_SFX, false);
	}
}
