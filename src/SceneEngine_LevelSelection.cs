/// <summary>
/// Level selection (scene 6): energy, daily check-in with the incentive-ad rows, energy store and
/// account binding.
/// </summary>
public class SceneEngine_LevelSelection : SceneEngine
{
	// Kept after cleanUp: EnergyManager opens the (resident) energy store through it from the challenge screens.
	private static SceneEngine_LevelSelection s_singleton;
	/// <summary>
	/// There is one check-in manager per scene instance. init runs on start and again each time the
	/// check-in panel is opened, and onUpdate runs every frame.
	/// </summary>
	private DailyCheckinManager m_checkin = new DailyCheckinManager();

	public static SceneEngine_LevelSelection getInstance()
	{
		return s_singleton;
	}

	protected override int SceneIndex
	{
		// This scene reports SCENE_LEADERBOARD as its index, the same index the other scenes pass
		// to gotoScene to come back here.
		get { return Global.SCENE_LEADERBOARD; }
	}

	void Awake()
	{
		s_singleton = this;
	}

	protected override void onStart()
	{
		base.onStart();
		// Energy is settled before anything is shown, and again every frame in onUpdate.
		Global.getInstance().EnergyManager.updateEnergy();
		// The HUD counters are filled once, on start, from the saved inventory. Later changes show
		// only where other code writes these labels again.
		ResidentPrefabs.getInstance().HUD_COIN_NUMBER.text = GameDataSerializer.L("Coins").ToString();
		ResidentPrefabs.getInstance().HUD_DIAMOND_NUMBER.text = GameDataSerializer.L("Diamonds").ToString();
		// A one-shot flag. It is cleared before the panel opens, so the binding panel opens on the
		// first start after the flag is set and not on later ones.
		if (Global.getInstance().OpenAccountBindingOnStart)
		{
			Global.getInstance().OpenAccountBindingOnStart = false;
			onOpenAccountBind();
		}
		m_checkin.init();
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		m_checkin.onUpdate();
		Global.getInstance().EnergyManager.updateEnergy();
	}

	public override void cleanUp()
	{
		base.cleanUp();
		// Both panels belong to ResidentPrefabs and outlive this scene, so they are hidden here;
		// otherwise they would stay open over the next scene.
		ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN.SetActive(false);
		ResidentPrefabs.getInstance().HUD_ENERGY_PURCHASE.SetActive(false);
	}

	public void onClickDailyCheckin()
	{
		ResidentPrefabs.getInstance().HUD_DAILY_CHECKIN.SetActive(true);
		m_checkin.init();
	}

	public void onClickCheckin()
	{
		m_checkin.onClickCheckin();
	}

	public void onClickShowAds()
	{
		m_checkin.onClickShowAds();
	}

	public void onClickEnergyStore()
	{
		ResidentPrefabs.getInstance().HUD_ENERGY_PURCHASE.SetActive(true);
		// The store's diamond count is refreshed each time it opens, since it may have changed
		// since the last time.
		ResidentPrefabs.getInstance().ENERGY_STORE_DIAMOND_NUMBER.text = GameDataSerializer.L("Diamonds").ToString();
	}

	public void onOpenAccountBind()
	{
		ResidentPrefabs.getInstance().HUD_ACCOUNT_BINDING.SetActive(true);
	}

	public void onClickAccount()
	{
		DialogMgr.getInstance().broadcastEvent("tut_account_clicked");
		onOpenAccountBind();
	}

	/// <summary>
	/// The account panel's nickname, kept for this session (no request sets it on the server).
	/// </summary>
	public void onSetNickname(string nickname)
	{
		// A null or empty name changes nothing and sends no tutorial event.
		if (string.IsNullOrEmpty(nickname))
		{
			return;
		}
		GameDataSerializer.getInstance().Nickname = nickname;
		DialogMgr.getInstance().broadcastEvent("tut_nickname_updated");
	}

	public void onClickCharSel()
	{
		DialogMgr.getInstance().broadcastEvent("tut_char_sel_clicked");
		gotoScene(Global.SCENE_PLAYER_SELECTION);
	}

	public void onClickAttribs()
	{
		DialogMgr.getInstance().broadcastEvent("tut_attribs_clicked");
		gotoScene(Global.SCENE_PLAYER_SELECTION);
	}

	public void onClickGotoShop()
	{
		DialogMgr.getInstance().broadcastEvent("tut_goto_shop_clicked");
		// The shop button leads to SCENE_CHALLENGE, not to a scene of its own.
		gotoScene(Global.SCENE_CHALLENGE);
	}
}
