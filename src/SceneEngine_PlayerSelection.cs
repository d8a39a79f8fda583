/// <summary>
/// Player selection (scene 4): picks the fairy played (GameDataCenter.PlayerType).
/// </summary>
public class SceneEngine_PlayerSelection : SceneEngine
{
	private static SceneEngine_PlayerSelection s_singleton;

	public static SceneEngine_PlayerSelection getInstance()
	{
		return s_singleton;
	}

	protected override int SceneIndex
	{
		get { return Global.SCENE_PLAYER_SELECTION; }
	}

	void Awake()
	{
		s_singleton = this;
	}

	public override void cleanUp()
	{
		base.cleanUp();
		s_singleton = null;
	}

	public void onSelectPlayer(int playerType)
	{
		GameDataCenter.getInstance().PlayerType = playerType;
	}

	public void onClickBack()
	{
		DialogMgr.getInstance().broadcastEvent("tut_char_sel_back_clicked");
		gotoScene(Global.SCENE_LEADERBOARD);
	}

	public void onClickAttribsBack()
	{
		DialogMgr.getInstance().broadcastEvent("tut_attribs_back_clicked");
		gotoScene(Global.SCENE_LEADERBOARD);
	}
}
