using UnityEngine;

/// <summary>
/// A drop the player picks up: onGetBonus gives it, onCollide takes it off the screen. Drops tagged
/// other than "BonusEntity" (the gems) hand themselves to the player, whose collision routing only
/// covers that tag.
/// </summary>
public class BonusEntity : AIEntity
{
	public virtual void onGetBonus()
	{
	}

	public override void onCollide(GameObject collider, Vector3 contactPos)
	{
		despawn("BonusEntity", transform);
	}

	protected override bool checkOutOfBounds()
	{
		return transform.position.y < SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position.y - SCREEN_BOUNDS_BUFFER_SIZE;
	}

	void Update()
	{
		onUpdate();
		transform.position = getNextPos();
		if (checkOutOfBounds())
		{
			despawn("BonusEntity", transform);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		Player player = collision.collider.gameObject.GetComponent<Player>();
		if (player != null && gameObject.tag != "BonusEntity")
		{
			player.onCollide(gameObject, collision.contacts[0].point);
			onCollide(player.gameObject, collision.contacts[0].point);
		}
	}
}
