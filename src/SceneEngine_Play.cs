/*
 * Runs one play. onStart resets the run's totals in GameDataCenter and AttributeManager, shuffles
 * the bosses, activates only the chosen player and enters READY. onUpdate counts m_stateTime down;
 * when it runs out it first turns READY into PLAYING and later, after endPlay has set GAMEOVER,
 * loads the result scene. Consumable-panel events reach handleEvent, which starts the matching
 * effect and takes one item off the inventory. Effects are timers that onUpdate counts down and
 * that other actors read through the public properties. endPlay reports the run to the server, and
 * onLevelEnd applies the reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// Play scene: puts the chosen player on the screen, starts play after a short ready time, runs the
/// power-up effects (picked up, or used from the consumable panel) and goes to the result scene once
/// the player dies or the stage is cleared.
/// </summary>
public class SceneEngine_Play : SceneEngine_Playable, DialogMgr.EventListener
{
	public enum State
	{
		READY,
		PLAYING,
		GAMEOVER
	}

	/// <summary>
	/// A table whose unlisted names give DEFAULT.
	/// </summary>
	public class CountTable : Dictionary<string, int>
	{
		public const int DEFAULT = 50;
		public new int this[string name]
		{
			// The indexer hides Dictionary's own with new. On an empty table, this["X"] gives 50
			// and adds no entry, while a set stores the name. Code that holds the table as a
			// Dictionary<string, int> reaches the base indexer instead, which throws
			// KeyNotFoundException for a missing name.
			get { int n; return TryGetValue(name, out n) ? n : DEFAULT; }
			set { base[name] = value; }
		}
	}

	// Effects, numbered as ConsumableListItem's item ids
	public const int EFFECT_MAGNET = 0;
	public const int EFFECT_SLOWDOWN = 1;
	public const int EFFECT_RUSH = 2;
	public const int EFFECT_POWER_STAR = 3;
	public const int EFFECT_DOUBLE_COINS = 4;
	public const int EFFECT_DOUBLE_SCORE = 5;
	public const int EFFECT_LIGHTNING = 6;
	public const int EFFECT_FIREBALL = 7;
	/// <summary>
	/// ITEM_EVENTS and ITEM_KEYS are both indexed by the EFFECT_* numbers: entry i of each belongs
	/// to effect i. handleEvent depends on the three staying in the same order.
	/// </summary>
	private static readonly string[] ITEM_EVENTS = {
		"consumable_item_magnet_used", "consumable_item_slowdown_used", "consumable_item_rush_used", "consumable_item_powerstar_used",
		"consumable_item_double_coins_used", "consumable_item_double_score_used", "consumable_item_lightning_used", "consumable_item_fireball_used" };
	public static readonly string[] ITEM_KEYS = { "Magnet", "SlowdownItems", "Rush", "PowerStar", "DoubleCoins", "DoublePoints", "Lightning", "Fireball" };
	/// <summary>
	/// EFFECT_TIME is the length in seconds of every timed effect except rush, which reads its
	/// length from the data table.
	/// </summary>
	private const float EFFECT_TIME = 10f;
	private const float READY_TIME = 1f;
	private const float GAMEOVER_TIME = 2f;

	private static SceneEngine_Play s_singleton;

	/// <summary>
	/// The players by GameDataCenter.PlayerType.
	/// </summary>
	public Player[] PLAYERS;
	/// <summary>
	/// This is the HP each run starts with; onStart copies it into GameDataCenter.PlayerCurrentHP.
	/// </summary>
	public float PLAYER_HP = 100f;
	public Transform PLAYER_SPAWN_POINT;
	public Transform ENEMY_RALLY_POINT;
	public List<Transform> BULLETS;
	public List<EnemySpawnChallenge> CHALLENGE_ENEMY_SPAWNER;
	public List<Transform> SHUFFLED_BOSSES;
	public Transform HP_INDICATOR;
	public Transform ENEMY_HP;
	public Transform BOSS_HP;
	public Transform EXPLODE_BOSS;
	public Transform EXPLODE_PLAYER;
	public Transform EXPLODE_PLAYER_REVIVE;
	public Transform BONUS_COIN;
	public Transform BONUS_GEM_RED;
	public Transform BONUS_GEM_GREEN;
	public Transform BONUS_GEM_BLUE;
	public Transform POWERUP_RUSH;
	public Transform POWERUP_MAGNET;
	public Transform POWERUP_POWER_STAR;
	public Transform POWERUP_DOUBLE_COINS;
	public Transform POWERUP_DOUBLE_SCORE;
	public Transform POWERUP_LIGHTNING;
	public Transform POWERUP_FIREBALL;
	public Transform POWERUP_SPECIAL_ITEM;
	public GameObject POWERUP_RUSH_SPEEDLINE_SPRAY;
	public UILabel HUD_HP;
	public ConsumableListPanel CONSUMABLE_LIST;

	private float m_stateTime;
	private float m_speedTime;
	private float m_powerStarTime;
	private float m_shakeTime;
	private Vector3 m_cameraPos;
	private int m_weaponLevel;

	public State PlayState { get; private set; }
	/// <summary>
	/// This is true only when this engine is the SceneEngine_Challenge subclass.
	/// </summary>
	public bool IS_CHALLENGE_MODE { get { return this is SceneEngine_Challenge; } }
	/// <summary>
	/// Width of one of the five lanes enemies fly in.
	/// </summary>
	public float ChallengeEnemyInterval { get; private set; }
	public float ChallengeBGSpeedFactor { get; set; }
	public float BossBulletSpeed { get; set; }
	/// <summary>
	/// Bosses over which the boss level rises to its maximum.
	/// </summary>
	public int BossCount { get; private set; }
	public int BossIndex { get; set; }
	/// <summary>
	/// Spawns of a monster over which its level rises to the maximum.
	/// </summary>
	public CountTable MonsterCountTable { get; private set; }
	/// <summary>
	/// Squared distance within which the player draws coins; times MagnetFactor under a magnet.
	/// </summary>
	public float MagnetDistanceFactor { get; private set; }
	/// <summary>
	/// Under a magnet the squared distance grows from 100 to 100 * 16 = 1600, so the pull radius
	/// goes from 10 to 40 units.
	/// </summary>
	public float MagnetFactor { get; private set; }

	// Seconds left of each effect; a *LastTime is the time of the effect's last start, which the
	// enemies compare with their own damage times.
	public float MagnetEffectTime { get; private set; }
	public float DoubleCoinsEffectTime { get; private set; }
	public float DoubleScoreEffectTime { get; private set; }
	public float LightningEffectTime { get; private set; }
	public float LightningLastTime { get; private set; }
	public float LightScatterEffectTime { get; private set; }
	public float LightScatterLastTime { get; private set; }
	public float SuperWeaponEffectTime { get; private set; }
	public float SuperWeaponLastTime { get; private set; }

	public static SceneEngine_Play getInstance()
	{
		return s_singleton;
	}

	protected override int SceneIndex
	{
		get { return Global.SCENE_PLAY; }
	}

	protected override void Awake()
	{
		base.Awake();
		s_singleton = this;
		// The table is made once in Awake, before onStart, and onStart never clears it, so entries
		// stay for the scene object's whole life.
		MonsterCountTable = new CountTable();
	}

	protected override void onStart()
	{
		base.onStart();
		GameDataCenter gdc = GameDataCenter.getInstance();
		// Everything a run counts is reset here, so nothing carries over from an earlier run.
		gdc.Score = 0;
		gdc.Kills = 0;
		gdc.CoinsCurLevel = 0;
		gdc.ChallengePhase = 0;
		gdc.LastGroupIsChallengeBoss = false;
		gdc.PlayerCurrentHP = PLAYER_HP;
		AttributeManager am = AttributeManager.getInstance();
		am.MonsterSpawnCounter.Clear();
		am.BossSpawnCounter = 0;
		am.ExpEaten = 0;
		// The weapon level comes from skill 0 of the chosen fairy, clamped to 1..5: skill level 0
		// gives 1, and 7 gives 5. m_weaponLevel keeps this base so that setPowerStar can raise it
		// and then restore it.
		m_weaponLevel = gdc.WeaponLevel = Mathf.Clamp(am.getSkillLevel(gdc.PlayerType, 0), 1, 5);

		// The screen width is split into five lanes. With the left edge at x = -10 and the right
		// at x = 10, each lane is 4 units wide.
		ChallengeEnemyInterval = (SCREEN_RIGHT_BOTTOM.position.x - SCREEN_LEFT_TOP.position.x) / 5f;
		ChallengeEnemySpeed = 0.3f;
		ChallengeBGSpeedFactor = 1f;
		BossBulletSpeed = 0.5f;
		BossCount = 10;
		MagnetDistanceFactor = 100f;
		MagnetFactor = 16f;
		// Fisher–Yates shuffle. Going down from the last index to 1, each entry is swapped with a
		// random j in 0..i, since Random.Range's int maximum is exclusive and i + 1 lets j equal
		// i. Every order is equally likely, and a list of zero or one entry is left as it is.
		for (int i = SHUFFLED_BOSSES.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			Transform t = SHUFFLED_BOSSES[i];
			SHUFFLED_BOSSES[i] = SHUFFLED_BOSSES[j];
			SHUFFLED_BOSSES[j] = t;
		}

		// Only the chosen fairy is active. PlayerType must be a valid index into PLAYERS, or the
		// next line throws.
		for (int i = 0; i < PLAYERS.Length; i++)
		{
			PLAYERS[i].gameObject.SetActive(i == gdc.PlayerType);
		}
		m_player = PLAYERS[gdc.PlayerType];
		m_player.transform.position = PLAYER_SPAWN_POINT.position;
		m_player.setCurDestPos(PLAYER_SPAWN_POINT.position);
		m_player.reset();
		// m_cameraPos is the camera's rest position. Screen shake offsets the camera from this
		// point and returns it here.
		m_cameraPos = m_player.CAMERA.transform.localPosition;
		updateSubstituteIcon();

		// Input and shooting are switched on only when the READY timer runs out in onUpdate.
		PlayState = State.READY;
		m_stateTime = READY_TIME;

		// Each listener added here is removed in cleanUp.
		foreach (string e in ITEM_EVENTS)
		{
			DialogMgr.getInstance().addListener(e, this);
		}
		CONSUMABLE_LIST.CurScene = ConsumableListPanel.Scene.Play;
		DialogMgr.getInstance().broadcastEvent("consumable_item_panel_change_mode", "play_mode");
		DialogMgr.getInstance().broadcastEvent("consumable_item_add_items");
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		float dt = Time.deltaTime;
		// The timer is counted down only while it is positive, so the branch runs once, on the
		// frame the timer reaches zero. During PLAYING the timer stays at zero or below and
		// nothing fires. With READY_TIME = 1 at 60 frames per second, play starts after about 60
		// frames. After GAMEOVER the same branch loads the result scene.
		if (m_stateTime > 0f && (m_stateTime -= dt) <= 0f)
		{
			if (PlayState == State.READY)
			{
				PlayState = State.PLAYING;
				m_player.setInputEnabled(true);
				m_player.switchOnShooting();
			}
			else
			{
				gotoScene(Global.SCENE_CHALLENGE_RESULT);
			}
		}

		// These timers stop at zero. A value above zero means the effect is active.
		MagnetEffectTime = Mathf.Max(0f, MagnetEffectTime - dt);
		DoubleCoinsEffectTime = Mathf.Max(0f, DoubleCoinsEffectTime - dt);
		DoubleScoreEffectTime = Mathf.Max(0f, DoubleScoreEffectTime - dt);
		LightningEffectTime = Mathf.Max(0f, LightningEffectTime - dt);
		LightScatterEffectTime = Mathf.Max(0f, LightScatterEffectTime - dt);
		SuperWeaponEffectTime = Mathf.Max(0f, SuperWeaponEffectTime - dt);
		// Speed and power star do not read a property; each is undone on the frame its timer runs
		// out.
		if (m_speedTime > 0f && (m_speedTime -= dt) <= 0f)
		{
			RushFactor = 1f;
		}
		if (m_powerStarTime > 0f && (m_powerStarTime -= dt) <= 0f)
		{
			setPowerStar(false);
		}
		if (m_shakeTime > 0f)
		{
			m_shakeTime -= dt;
			// While the timer is running, the camera jumps by up to ±0.5 on x and y each frame. On
			// the frame the timer ends, it returns exactly to rest.
			m_player.CAMERA.transform.localPosition = m_cameraPos + (m_shakeTime > 0f ? new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0f) : Vector3.zero);
		}

		// One spawner per challenge phase
		for (int i = 0; i < CHALLENGE_ENEMY_SPAWNER.Count; i++)
		{
			// Only the spawner at index ChallengePhase is active. onStart resets the phase to 0,
			// and a phase past the end of the list leaves every spawner inactive.
			CHALLENGE_ENEMY_SPAWNER[i].gameObject.SetActive(i == GameDataCenter.getInstance().ChallengePhase);
		}
	}

	public override void cleanUp()
	{
		base.cleanUp();
		foreach (string e in ITEM_EVENTS)
		{
			DialogMgr.getInstance().removeListener(e, this);
		}
		// Pooled enemies, bullets and drops live outside the scene root.
		foreach (Actor a in FindObjectsOfType<Actor>())
		{
			a.gameObject.SetActive(false);
			Destroy(a.gameObject);
		}
		s_singleton = null;
	}

	public void handleEvent(string eventName, object param)
	{
		// Only the events in ITEM_EVENTS are registered, so i is always 0..7 and lines up with
		// ITEM_KEYS. The effect starts even when the stored count is already 0; the count then
		// stays 0.
		int i = System.Array.IndexOf(ITEM_EVENTS, eventName);
		startEffect(i);
		GameDataSerializer.getInstance().setDataInventory(ITEM_KEYS[i], Mathf.Max(0, GameDataSerializer.L(ITEM_KEYS[i]) - 1));
	}

	public void startEffect(int effect)
	{
		switch (effect)
		{
		case EFFECT_MAGNET:
			MagnetEffectTime = EFFECT_TIME;
			break;
		case EFFECT_SLOWDOWN:
			// Slowdown and rush share m_speedTime and RushFactor, so whichever starts later
			// replaces the earlier one's factor and time.
			RushFactor = 0.5f;
			m_speedTime = EFFECT_TIME;
			break;
		case EFFECT_RUSH:
			RushFactor = 2f;
			// Rush lasts as long as the data table's "m_r_t" value, cast to int and so in whole
			// seconds. The player is invincible for the same time.
			m_speedTime = (int)GameDataCenter.D["m_r_t"];
			m_player.giveInvincibleTime(m_speedTime);
			break;
		case EFFECT_POWER_STAR:
			// Starting the power star again while it is on only restarts its ten seconds.
			m_powerStarTime = EFFECT_TIME;
			setPowerStar(true);
			break;
		case EFFECT_DOUBLE_COINS:
			DoubleCoinsEffectTime = EFFECT_TIME;
			break;
		case EFFECT_DOUBLE_SCORE:
			DoubleScoreEffectTime = EFFECT_TIME;
			break;
		case EFFECT_LIGHTNING:
			LightningEffectTime = EFFECT_TIME;
			// These LastTime stamps record when the effect started; per the property comment,
			// enemies compare them with their own damage times.
			LightningLastTime = Time.time;
			break;
		case EFFECT_FIREBALL:
			SuperWeaponEffectTime = EFFECT_TIME;
			SuperWeaponLastTime = Time.time;
			break;
		}
	}

	private void setPowerStar(bool enabled)
	{
		// PlayerA handles the power star itself. Any other player gets one weapon level above the
		// base, up to 5: a base of 3 becomes 4, and 5 stays 5. Turning the star off restores the
		// base.
		PlayerA playerA = m_player as PlayerA;
		if (playerA != null)
		{
			playerA.onPowerStarUpdate(enabled);
		}
		else
		{
			GameDataCenter.getInstance().WeaponLevel = Mathf.Min(5, m_weaponLevel + (enabled ? 1 : 0));
		}
	}

	public bool isPlayStarted()
	{
		return PlayState == State.PLAYING;
	}

	public void onPlayerDieWithoutLeftLives()
	{
		endPlay();
	}

	public void notifyStageClear()
	{
		endPlay();
	}

	/// <summary>
	/// Stops play and reports the run's coins, EXP and consumables left to the server; the result scene
	/// follows after GAMEOVER_TIME.
	/// </summary>
	private void endPlay()
	{
		// A second call, such as dying and clearing the stage in the same frame, does nothing, so
		// the run is reported only once.
		if (PlayState == State.GAMEOVER)
		{
			return;
		}
		PlayState = State.GAMEOVER;
		// m_stateTime is reused for the GAMEOVER_TIME countdown; when it runs out, onUpdate loads
		// the result scene whatever the server has replied.
		m_stateTime = GAMEOVER_TIME;
		m_player.setInputEnabled(false);
		m_player.switchOffShooting();
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("fairy", GameDataCenter.getInstance().PlayerType);
		form.AddField("coins", GameDataCenter.getInstance().CoinsCurLevel);
		form.AddField("exp", AttributeManager.getInstance().ExpEaten);
		// These are the counts of each consumable left after this run's use, as the local
		// inventory holds them.
		foreach (string key in ITEM_KEYS)
		{
			form.AddField(key, GameDataSerializer.L(key));
		}
		// A failed request only shows an alert. The move to the result scene does not wait for the
		// reply.
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_level_end.php", form, onLevelEnd, delegate(string error) { Global.getInstance().alert(error); });
	}

	/// <summary>
	/// S|coins|levelUp(0/1)|attributes
	/// </summary>
	private void onLevelEnd(string response)
	{
		// A reply of "S|1200|1|{...}" sets the coins to 1200, sends the level-up events and
		// applies the attributes. "F|message" shows the message, and a reply with no '|' is shown
		// whole.
		string[] tokens = response.Split('|');
		if (tokens[0] != "S")
		{
			Global.getInstance().alert(tokens.Length > 1 ? tokens[1] : response);
			return;
		}
		// Coins are replaced by the server's total, not added to.
		GameDataSerializer.getInstance().setDataInventory("Coins", System.Convert.ToInt32(tokens[1]));
		AttributeManager.getInstance().deserializeData(tokens[3]);
		if (tokens[2] == "1")
		{
			DialogMgr.getInstance().broadcastEvent("attribute_level_up");
			DialogMgr.getInstance().broadcastEvent("tut_interest_level_up");
		}
	}

	/// <summary>
	/// Shows the player's HP left.
	/// </summary>
	public void updateSubstituteIcon()
	{
		// The int cast drops the fraction and the Max hides negatives: 37.8 shows as 37, and -5 as
		// 0.
		HUD_HP.text = Mathf.Max(0, (int)GameDataCenter.getInstance().PlayerCurrentHP).ToString();
	}

	public void playExplodeEffect(Transform explosion, Vector3 pos, Vector3 offset)
	{
		// Explosions come from the "Effect" pool. A particle system, if the prefab has one, is
		// started again, since a reused object does not restart it by itself.
		Transform t = PoolManager.Pools["Effect"].Spawn(explosion, pos + offset, Quaternion.identity);
		ParticleSystem ps = t.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			ps.Play();
		}
	}

	/// <summary>
	/// Explosions every interval seconds for duration seconds, each at a random offset within range.
	/// </summary>
	public void playSerialExplosionsEffect(Transform explosion, Vector3 pos, float duration, float interval, float range)
	{
		StartCoroutine(serialExplosions(explosion, pos, duration, interval, range));
	}

	private IEnumerator serialExplosions(Transform explosion, Vector3 pos, float duration, float interval, float range)
	{
		// There is one explosion every interval while t is below duration. With a duration of 1
		// and an interval of 0.25, t takes 0, 0.25, 0.5 and 0.75, giving four explosions.
		for (float t = 0f; t < duration; t += interval)
		{
			playExplodeEffect(explosion, pos, new Vector3(Random.Range(-range, range), Random.Range(-range, range), -5f));
			yield return new WaitForSeconds(interval);
		}
	}

	public void shakeScreen(float time)
	{
		// A new shake replaces the time left rather than adding to it.
		m_shakeTime = time;
	}
}
