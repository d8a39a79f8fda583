using UnityEngine;

/// <summary>
/// Endless challenge play (scene 10): meteorites, critical hits and gem drops.
/// </summary>
public class SceneEngine_Challenge : SceneEngine_Play
{
	/// <summary>
	/// Rolls whether a hit is critical.
	/// </summary>
	public class Sandbox
	{
		public bool TestHappen { get { return Random.value < 0.1f; } }
	}

	public Transform METEORITE_SPAWN_POINT;
	public Transform METEORITE_WARNING_POINT;

	public Sandbox HitSandbox { get; private set; }

	/// <summary>
	/// Kind of the next coin drop: 0 a coin, 1..3 the chance of a red, green or blue gem.
	/// </summary>
	public int NextPickupBonus { get { return Random.Range(0, 4); } }

	protected override int SceneIndex
	{
		get { return Global.SCENE_CHALLENGE_PLAY; }
	}

	protected override void Awake()
	{
		base.Awake();
		HitSandbox = new Sandbox();
	}

	public static new SceneEngine_Challenge getInstance()
	{
		return SceneEngine_Play.getInstance() as SceneEngine_Challenge;
	}
}
