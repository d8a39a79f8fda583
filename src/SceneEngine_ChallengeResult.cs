/// <summary>
/// Challenge result (scene 11): the run's score, coins and kills; play again or leave.
/// </summary>
public class SceneEngine_ChallengeResult : SceneEngine
{
	/// <summary>
	/// The instance last woken; cleanUp sets it back to null, so getInstance gives null once the
	/// scene has been torn down.
	/// </summary>
	private static SceneEngine_ChallengeResult s_singleton;

	public UILabel SCORE;
	public UILabel COINS;
	public UILabel KILLS;

	public static SceneEngine_ChallengeResult getInstance()
	{
		return s_singleton;
	}

	protected override int SceneIndex
	{
		get { return Global.SCENE_CHALLENGE_RESULT; }
	}

	void Awake()
	{
		s_singleton = this;
	}

	protected override void onStart()
	{
		base.onStart();
		GameDataCenter gdc = GameDataCenter.getInstance();
		// These are the GameDataCenter totals as the play scene left them.
		// SceneEngine_Play.onStart sets them all to zero at the start of each run, so they always
		// belong to the last run only.
		SCORE.text = gdc.Score.ToString();
		COINS.text = gdc.CoinsCurLevel.ToString();
		KILLS.text = gdc.Kills.ToString();
		DialogMgr.getInstance().broadcastEvent("tut_interest_challenge_result");
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		// Energy keeps being brought up to date every frame while this screen is shown, just as on
		// the level selection screen.
		Global.getInstance().EnergyManager.updateEnergy();
	}

	public override void cleanUp()
	{
		base.cleanUp();
		s_singleton = null;
	}

	public void onClickPlayAgain()
	{
		// Playing again only hands this scene to EnergyManager.onUseEnergy. Whether energy is
		// enough, and which scene follows, is decided there.
		Global.getInstance().EnergyManager.onUseEnergy(this);
	}

	public void onClickGoHome()
	{
		DialogMgr.getInstance().broadcastEvent("tut_go_home_clicked");
		// SCENE_LEADERBOARD is the index that SceneEngine_LevelSelection reports as its own, so
		// this leads back to level selection.
		gotoScene(Global.SCENE_LEADERBOARD);
	}
}
