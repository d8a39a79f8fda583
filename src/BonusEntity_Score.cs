using UnityEngine;

/// <summary>
/// Coin or gem: thrown up, falls, and flies to the player once within the player's draw distance.
/// </summary>
public class BonusEntity_Score : BonusEntity
{
	public float INIT_Y_SPEED = 0.6f;

	private const float GRAVITY = 0.05f;
	private const float MAX_FALL_SPEED = 0.6f;

	public override void init()
	{
		base.init();
		setSpeed(Random.Range(-0.2f, 0.2f), INIT_Y_SPEED);
	}

	public void setSpeed(float x, float y)
	{
		SPEED = 1f;
		m_velocity = new Vector3(x, y, 0f);
	}

	public override void onUpdate()
	{
		base.onUpdate();
		Transform player = SceneEngine_Playable.CurrentScene.getCurrentPlayer();
		Vector3 d = player.position - transform.position;
		d.z = 0f;
		if (player.gameObject.activeSelf && Vector3.Dot(d, d) < player.GetComponent<Player>().SQR_DRAW_DIST)
		{
			m_velocity = d.normalized * 1.5f;
		}
		else
		{
			m_velocity.y = Mathf.Max(m_velocity.y - GRAVITY * Time.deltaTime * UNIFORM_TIME_FACTOR, -MAX_FALL_SPEED);
		}
	}

	/// <summary>
	/// A coin; gems are counted by the player from their tags.
	/// </summary>
	public override void onGetBonus()
	{
		GameDataCenter.getInstance().CoinsCurLevel += GameDataCenter.getInstance().PlayerType == 1 ? 2 : 1;
	}
}
