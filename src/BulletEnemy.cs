using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enemy bullet: flies until it leaves the screen or hits the player, then goes back to the list it
/// came from (AffiliatedBulletPool) or to the "EnemyWeapon" pool.
/// </summary>
public class BulletEnemy : AIEntity
{
	public List<Transform> AffiliatedBulletPool { get; set; }
	public bool HasAffiliatedBulletPool { get; set; }

	protected bool m_isCollectedOnCollideWithPlayer = true;

	public override void init()
	{
		base.init();
		m_isCollectedOnCollideWithPlayer = true;
		HasAffiliatedBulletPool = willingToHaveOwner() && AffiliatedBulletPool != null;
	}

	public void setVelocityTo(Vector3 target)
	{
		setVelocity((target - transform.position).normalized);
	}

	/// <summary>
	/// Flies along dir, the sprite turned so its down (or up) axis points along it.
	/// </summary>
	public void setVelocityDir(bool downwardAlignment, Vector3 dir)
	{
		setVelocity(dir);
		transform.rotation = Quaternion.FromToRotation(downwardAlignment ? Vector3.down : Vector3.up, dir);
	}

	void Update()
	{
		onUpdate();
		transform.position = getNextPos();
		if (checkOutOfBounds())
		{
			collect();
		}
	}

	void OnCollisionStay(Collision collision)
	{
		OnCollisionEnter(collision);
	}

	void OnCollisionEnter(Collision collision)
	{
		Player player = collision.collider.gameObject.GetComponent<Player>();
		if (player != null && gameObject.tag == "EnemyBullet")
		{
			player.onCollide(gameObject, collision.contacts[0].point);
			if (m_isCollectedOnCollideWithPlayer)
			{
				collect();
			}
		}
	}

	private void collect()
	{
		if (HasAffiliatedBulletPool)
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
