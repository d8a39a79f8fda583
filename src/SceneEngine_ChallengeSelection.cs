/// <summary>
/// Challenge selection (scene 9): starting spends energy, then plays or opens the energy store; the
/// consumables panel shows in shop mode.
/// </summary>
public class SceneEngine_ChallengeSelection : SceneEngine
{
	private static SceneEngine_ChallengeSelection s_singleton;

	public ConsumableListPanel CONSUMABLE_LIST;
	private int m_pickedItem = -1;

	public static SceneEngine_ChallengeSelection getInstance()
	{
		return s_singleton;
	}

	protected override int SceneIndex
	{
		get { return Global.SCENE_CHALLENGE; }
	}

	void Awake()
	{
		s_singleton = this;
	}

	protected override void onStart()
	{
		base.onStart();
		CONSUMABLE_LIST.CurScene = ConsumableListPanel.Scene.Shop;
		DialogMgr.getInstance().broadcastEvent("consumable_item_panel_change_mode", "shop_mode");
		DialogMgr.getInstance().broadcastEvent("consumable_item_add_items");
	}

	protected override void onUpdate()
	{
		base.onUpdate();
		Global.getInstance().EnergyManager.updateEnergy();
	}

	public override void cleanUp()
	{
		base.cleanUp();
		s_singleton = null;
	}

	public void onClickStart()
	{
		Global.getInstance().EnergyManager.onUseEnergy(this);
	}

	/// <summary>
	/// A consumable of the shop picked, by ConsumableListItem's ids.
	/// </summary>
	public void onClickConsumable(int itemId)
	{
		m_pickedItem = itemId;
		if (itemId == SceneEngine_Play.EFFECT_RUSH)
		{
			DialogMgr.getInstance().broadcastEvent("tut_rush_clicked");
		}
	}

	/// <summary>
	/// Takes the picked consumable into the inventory and the shop's list. The game table holds no
	/// consumable price, so only the tutorial's free pick is taken.
	/// </summary>
	public void onClickBuy()
	{
		DialogMgr.getInstance().broadcastEvent("tut_buy_consumable_clicked");
		if (m_pickedItem < 0 || !TutorialMgr.getInstance().isActive())
		{
			return;
		}
		string key = SceneEngine_Play.ITEM_KEYS[m_pickedItem];
		GameDataSerializer.getInstance().setDataInventory(key, GameDataSerializer.L(key) + 1);
		DialogMgr.getInstance().broadcastEvent("consumable_item_add_one_item", m_pickedItem);
		m_pickedItem = -1;
	}
}
