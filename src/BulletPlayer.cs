using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Player bullet: hits the first enemy it touches and goes back to its list (AffiliatedBulletPool) or
/// to the "PlayerWeapon" pool on a hit or when it leaves the screen.
/// </summary>
public class BulletPlayer : AIEntity
{
	public bool IsHit { get; set; }
	public List<Transform> AffiliatedBulletPool { get; set; }

	void Update()
	{
		onUpdate();
		transform.position = getNextPos();
		if (checkOutOfBounds())
		{
			collect();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		Enemy enemy = collision.collider.gameObject.GetComponent<Enemy>();
		if (enemy == null || IsHit)
		{
			return;
		}
		enemy.onCollide(gameObject, collision.contacts[0].point);
		if (IsHit)
		{
			collect();
		}
	}

	private void collect()
	{
		if (AffiliatedBulletPool != null)
		{
			gameObject.SetActive(false);
			AffiliatedBulletPool.Add(transform);
		}
		else
		{
			despawn("PlayerWeapon", transform);
		}
	}
}
