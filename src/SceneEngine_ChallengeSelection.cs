using UnityEngine;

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
	/// Buys the picked consumable from the server (free in the tutorial) into the inventory and the
	/// shop's list; the reply is S|coins|count or F|message.
	/// </summary>
	public void onClickBuy()
	{
		DialogMgr.getInstance().broadcastEvent("tut_buy_consumable_clicked");
		if (m_pickedItem < 0)
		{
			return;
		}
		int itemId = m_pickedItem;
		m_pickedItem = -1;
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("item", itemId);
		form.AddField("is_tut", TutorialMgr.getInstance().isActive() ? 1 : 0);
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_buy_consumable.php", form, delegate(string response) {
			string[] tokens = response.Split('|');
			if (tokens[0] != "S")
			{
				Global.getInstance().alert(tokens.Length > 1 ? tokens[1] : response);
				return;
			}
			GameDataSerializer.getInstance().setDataInventory("Coins", System.Convert.ToInt32(tokens[1]));
			GameDataSerializer.getInstance().setDataInventory(SceneEngine_Play.ITEM_KEYS[itemId], System.Convert.ToInt32(tokens[2]));
			DialogMgr.getInstance().broadcastEvent("consumable_item_add_one_item", itemId);
		}, delegate(string error) { Global.getInstance().alert(error); }, true);
	}
}
