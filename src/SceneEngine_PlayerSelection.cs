/*
 * Picks the fairy for the following scenes and changes her skills and worn gears through the
 * server. A skill upgrade or gear change posts a form and, on an "S" reply, replaces the local
 * coins, skills or attributes with the server's. Clicking a gear slot stores the slot and opens
 * the GearsSelection dialog. The gear chosen there comes back as a GEAR_SELECT_TO_EQUIP_COMPLETE
 * event to handleEvent, which sends it for that slot. The listener is added in Awake and removed
 * in cleanUp.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Player selection (scene 4): picks the fairy played (GameDataCenter.PlayerType); as the attributes screen it
/// upgrades the fairy's skills and puts gears into her gear slots (the gears page).
/// </summary>
public class SceneEngine_PlayerSelection : SceneEngine, DialogMgr.EventListener
{
	private static SceneEngine_PlayerSelection s_singleton;

	public GameObject GEARS_PAGE;
	public UILabel[] GEAR_SLOTS;

	/// <summary>
	/// This is the slot clicked last. handleEvent reads it, so a gear choice always goes into the
	/// slot of the most recent onClickGear.
	/// </summary>
	private int m_slot;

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
		DialogMgr.getInstance().addListener(Events.GEAR_SELECT_TO_EQUIP_COMPLETE, this);
	}

	public override void cleanUp()
	{
		base.cleanUp();
		DialogMgr.getInstance().removeListener(Events.GEAR_SELECT_TO_EQUIP_COMPLETE, this);
		s_singleton = null;
	}

	public void onSelectPlayer(int playerType)
	{
		// The choice is only kept locally; no request is made.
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

	public void onClickSkillUpgrade(int skill)
	{
		DialogMgr.getInstance().broadcastEvent("tut_skill_upgrade_clicked");
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("fairy", GameDataCenter.getInstance().PlayerType);
		form.AddField("skill", skill);
		// The server is told whether a tutorial is running.
		form.AddField("is_tut", TutorialMgr.getInstance().isActive() ? 1 : 0);
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_skill_upgrade.php", form, (string response) =>
		{
			// A reply of "S|coins|skills" replaces the coins and the whole Skills object. Any
			// other reply shows its second field.
			string[] seg = response.Split('|');
			if (seg[0] == "S")
			{
				GameDataSerializer.getInstance().setDataInventory("Coins", System.Convert.ToInt32(seg[1]));
				AttributeManager.getInstance().Skills = JsonMapper.ToObject(seg[2]);
				AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SKILL_UPGRADE);
			}
			else
			{
				Global.getInstance().alert(seg[1]);
			}
		}, (string error) =>
		{
			Global.getInstance().alert(error);
		});
	}

	public void onClickGears()
	{
		GEARS_PAGE.SetActive(true);
		showGears();
		DialogMgr.getInstance().broadcastEvent("tut_gears_clicked");
	}

	/// <summary>
	/// A gear slot: the gear list to equip, without the gears the fairy wears.
	/// </summary>
	public void onClickGear(int slot)
	{
		m_slot = slot;
		// The map is keyed by bag index, so a gear that sits in two slots appears only once.
		Dictionary<int, SpecialInstance> worn = new Dictionary<int, SpecialInstance>();
		for (int i = 0; i < GEAR_SLOTS.Length; i++)
		{
			SpecialInstance gear = wornGear(i);
			if (gear != null)
				worn[gear.m_index] = gear;
		}
		DialogMgr.getInstance().pushDialog("GearsSelection", 1, worn);
		if (slot == 0)
		{
			DialogMgr.getInstance().broadcastEvent("tut_gear1_clicked");
		}
	}

	/// <summary>
	/// A gear picked to equip (GearSelectionListItem): it goes into the slot clicked.
	/// </summary>
	public void handleEvent(string eventName, object param)
	{
		// The gear's bag position is sent as "idx", found from its m_index through
		// Inventory.getIndexInBag.
		SpecialInstance gear = param as SpecialInstance;
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("fairy", GameDataCenter.getInstance().PlayerType);
		form.AddField("slot", m_slot);
		form.AddField("idx", Inventory.getInstance().getIndexInBag(gear.m_index));
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_gear_wear.php", form, (string response) =>
		{
			string[] seg = response.Split('|');
			if (seg[0] == "S")
			{
				// On success the attributes are replaced first and the slots redrawn from them, so
				// the labels show what the server now reports.
				AttributeManager.getInstance().deserializeData(seg[1]);
				showGears();
			}
			else
			{
				Global.getInstance().alert(seg[1]);
			}
		}, (string error) =>
		{
			Global.getInstance().alert(error);
		});
	}

	// Each slot names the gear worn in it
	void showGears()
	{
		for (int i = 0; i < GEAR_SLOTS.Length; i++)
		{
			SpecialInstance gear = wornGear(i);
			// Each label is cleared first, so an empty slot shows no text.
			GEAR_SLOTS[i].text = string.Empty;
			if (gear != null)
				PopupDialog_GearCommon.setupGear(null, gear.m_data, null, null, null, null, null, GEAR_SLOTS[i], null, null, null, null, null, null, null);
		}
	}

	SpecialInstance wornGear(int slot)
	{
		// The worn value is a bag index. -1, or an index past the end, means nothing is worn: with
		// 10 items in the bag, index 10 gives null.
		int index = AttributeManager.getInstance().getWornGear(GameDataCenter.getInstance().PlayerType, slot);
		List<SpecialInstance> bag = Inventory.getInstance().Specials;
		return index >= 0 && index < bag.Count ? bag[index] : null;
	}
}
