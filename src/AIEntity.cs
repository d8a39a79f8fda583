/*
 * Gives pooled movers a shared step: init picks a direction once, and subclass Update methods call
 * onUpdate, move to getNextPos, then test checkOutOfBounds. Since init leaves the direction at
 * unit length, SPEED alone sets distance per 30 fps frame.
 */
using UnityEngine;

/// <summary>
/// Actor moving along m_velocity at SPEED; optionally aimed at or turning toward the player.
/// </summary>
public class AIEntity : Actor
{
	public float SPEED = 0.3f;
	public bool AIM_TO_PLAYER;
	public bool LOOK_AT_PLAYER;
	public float SCREEN_BOUNDS_BUFFER_SIZE = 10f;

	protected Vector3 m_velocity = Vector3.down;
	protected float m_initSpeed;
	protected Vector3 m_spawnOffset = Vector3.zero;
	private LookAt m_lookAt;

	public override void init()
	{
		Transform player = SceneEngine_Playable.CurrentScene.getCurrentPlayer();
		// Aiming fixes the direction at spawn; later movement does not follow the player.
		m_velocity = AIM_TO_PLAYER ? (player.position - transform.position).normalized : Vector3.down;
		m_lookAt = null;
		if (LOOK_AT_PLAYER)
		{
			m_lookAt = new LookAt();
			m_lookAt.init(transform, player, 3f, false);
		}
	}

	public virtual void onUpdate()
	{
		if (m_lookAt != null)
		{
			m_lookAt.update();
		}
	}

	public virtual void onDeactive()
	{
	}

	protected virtual bool checkOutOfBounds()
	{
		Vector3 p = transform.position;
		Vector3 lt = SceneEngine_Playable.CurrentScene.SCREEN_LEFT_TOP.position;
		Vector3 rb = SceneEngine_Playable.CurrentScene.SCREEN_RIGHT_BOTTOM.position;
		float b = SCREEN_BOUNDS_BUFFER_SIZE;
		// Top-left and bottom-right corners bound the screen, with y growing upward; the buffer
		// lets an entity leave fully before it counts as out.
		return p.x < lt.x - b || p.x > rb.x + b || p.y > lt.y + b || p.y < rb.y - b;
	}

	/// <summary>
	/// Whether the entity goes back to the pool of its owner (see BulletEnemy.HasAffiliatedBulletPool).
	/// </summary>
	protected virtual bool willingToHaveOwner()
	{
		return true;
	}

	public void setSpeed(float speed)
	{
		SPEED = speed;
	}

	public void setVelocity(Vector3 velocity)
	{
		m_velocity = velocity;
	}

	public Vector3 getNextPos()
	{
		// Example: SPEED 0.3 at 60 fps gives 0.3 * 0.0167 * 30 ≈ 0.15 units per frame.
		return transform.position + m_velocity * (SPEED * Time.deltaTime * UNIFORM_TIME_FACTOR);
	}
}
