using LitJson;

/// <summary>
/// The game table from the server (D), fixed tuning constants, and the state of the signed-in player and the current run.
/// </summary>
public class GameDataCenter
{
	public const float BAT_SCALING_FACTOR_X = 0.5f;
	public const float BAT_SCALING_FACTOR_Y = 0.5f;
	public const float METEORITE_SCALING_FACTOR_X = 0.5f;
	public const float METEORITE_SCALING_FACTOR_Y = 0.5f;
	public const float BG_STATISTICS_INIT_SPEED = 1f;	// background distance per second
	public const float QUICK_SPAWN_FACTOR = 0.5f;		// spawn interval factor of a quick spawn
	public const int LUCKY_DRAW_DIAMONDS = 10;
	public const int LUCKY_DRAW_COINS = 1000;

	public static JsonData D;

	private static GameDataCenter s_singleton = null;

	// Player
	public int PlayerType { get; set; }
	public int PlayerFlag { get; set; }
	public bool CanCheckin { get; set; }
	public int CheckinDays { get; set; }
	public bool ShowAds { get; set; }

	// Current run
	public float PlayerCurrentHP { get; set; }
	public int WeaponLevel { get; set; }
	public int Score { get; set; }
	public int Kills { get; set; }
	public int CoinsCurLevel { get; set; }
	public int ChallengePhase { get; set; }
	public bool LastGroupIsChallengeBoss { get; set; }

	// Power-up drops: kills since the last roll, and the kills that trigger the next roll
	public int RushSpawnCounter { get; set; }
	public int RushNextSpawnCount { get; set; }
	public int MagnetSpawnCounter { get; set; }
	public int MagnetNextSpawnCount { get; set; }
	public int PowerStarSpawnCounter { get; set; }
	public int PowerStarNextSpawnCount { get; set; }
	public int DoubleCoinsSpawnCounter { get; set; }
	public int DoubleCoinsNextSpawnCount { get; set; }
	public int DoubleScoreSpawnCounter { get; set; }
	public int DoubleScoreNextSpawnCount { get; set; }
	public int LightningSpawnCounter { get; set; }
	public int LightningNextSpawnCount { get; set; }
	public int FireballSpawnCounter { get; set; }
	public int FireballNextSpawnCount { get; set; }

	public static GameDataCenter getInstance()
	{
		if (s_singleton == null)
			s_singleton = new GameDataCenter();
		return s_singleton;
	}
}
