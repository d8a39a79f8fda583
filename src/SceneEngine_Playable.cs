using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Engine of a scene the player flies in: screen bounds, the game speed factors and the player.
/// </summary>
public class SceneEngine_Playable : SceneEngine
{
	public static SceneEngine_Playable CurrentScene;

	public Transform SCREEN_LEFT_TOP;
	public Transform SCREEN_RIGHT_BOTTOM;
	public Transform BULLET_2;
	public Transform EXPLODE_ENEMY;

	protected Player m_player;

	/// <summary>
	/// Game speed: above 1 while rushing, below 1 while slowed down.
	/// </summary>
	public float RushFactor { get; set; }
	public float RushFactorReciprocal { get { return 1f / RushFactor; } }
	public float QuickSpawnFactor { get; set; }
	public float ChallengeEnemySpeed { get; set; }
	/// <summary>
	/// Live enemies, the targets of tracing bullets.
	/// </summary>
	public List<Transform> BulletTraceTargets { get; private set; }

	protected virtual void Awake()
	{
		CurrentScene = this;
		RushFactor = 1f;
		QuickSpawnFactor = 1f;
		BulletTraceTargets = new List<Transform>();
	}

	public Transform getCurrentPlayer()
	{
		return m_player.transform;
	}

	public override void cleanUp()
	{
		base.cleanUp();
		CurrentScene = null;
	}
}
