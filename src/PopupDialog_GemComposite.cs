/*
 * Merges a set of identical gems into one higher gem. Clicking any slot pushes the
 * GemCompositeList dialog, whose choice returns through the "gem_comp_sel_complete" event carrying
 * a GemData. That event fills every slot with the chosen gem, shows the result gem (gid + 4) with
 * its coin cost, and reveals the composite button. onClickComposite checks coins and confirmation,
 * onRequest sends the gems' bag indices, and onCompositeSucceeded updates the inventory and resets
 * the slots. Tutorial panels are handed to TutorialMgr on open, and tutorial events are broadcast
 * at each step.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class PopupDialog_GemComposite : PopupDialog
{
	public UILabel LABEL_TITLE;
	public UILabel LABEL_TIPS;
	public UILabel LABEL_COINS;
	public UILabel LABEL_BUTTON_COMP;

	// the one need to be composited
	public UILabel NAME;
    public UITexture ICON;
	public UISprite FRAME;
    public UILabel DESC;

    public GameObject ICON_COIN;
	public GameObject BUTTON_COMP;

    public List<UISprite> FRAMES;
    public List<UITexture> ICONS;
	public List<GameObject> PLUSES;

    public UIPanel TUTORIAL_PANEL_GEM;
    public UIPanel TUTORIAL_PANEL_GEM_COMP;

	/// <summary>
	/// Stays null until a selection event arrives, so the composite button is shown only after
	/// that.
	/// </summary>
	private PopupDialog_GemCompositeList.GemData m_gems;
	/// <summary>
	/// Set only outside the tutorial, by onClickComposite. A tutorial composite therefore charges
	/// nothing.
	/// </summary>
	private int m_reqCoins;
	
	public override void onOpen(int param, object param2 = null)
	{
        base.onOpen(param);

		LABEL_TITLE.text = Locale.getString("TITLE_GEM_COMPOSITE");
		LABEL_BUTTON_COMP.text = Locale.getString("COMPOSITE");
		LABEL_TIPS.text = string.Format(Locale.getString("COMPOSITE_LIST_TIPS"), (int)GameDataCenter.D["g_c_a"]);
		LABEL_COINS.gameObject.SetActive(false);
		ICON_COIN.SetActive(false);

        if (TutorialMgr.getInstance().isActive()) {
            TutorialMgr.getInstance().PANEL_BUTTON_OPEN_COMP_LIST = TUTORIAL_PANEL_GEM;
            TutorialMgr.getInstance().PANEL_BUTTON_COMP = TUTORIAL_PANEL_GEM_COMP;
        }
	}

	public override void handleEvent(string eventName, object param)
	{
		if (eventName == "gem_comp_sel_complete") {
			m_gems = param as PopupDialog_GemCompositeList.GemData;
			// All instances in a GemData share one gid, so the first one stands for the whole set.
			int gid = (int)m_gems.m_insts[0].m_data["gid"];

			foreach(var obj in PLUSES) {
				obj.SetActive(false);
			}

            for (int i = 0; i < FRAMES.Count; ++i) {
                ICONS[i].gameObject.SetActive(true);
                PopupDialog_SpecialOP.setupSpecial(m_keys, gid, null, FRAMES[i], ICONS[i], null);
            }

			ICON_COIN.SetActive(true);
			LABEL_COINS.gameObject.SetActive(true);

			// The cost is found in two steps: s_qa_<gid> gives the gem's quality, and
			// g_c_c_<quality> gives the coin cost. For example, quality 2 reads g_c_c_2.
			int qa = (int)GameDataCenter.D["s_qa_" + gid];
			LABEL_COINS.text = GameDataCenter.D["g_c_c_" + qa].ToString();

			NAME.gameObject.SetActive(true);
			FRAME.gameObject.SetActive(true);
            ICON.gameObject.SetActive(true);
			// The result is shown as the gem kind at gid + 4, the same id that
			// onCompositeSucceeded creates.
			PopupDialog_SpecialOP.setupSpecial(m_keys, gid + 4, NAME, FRAME, ICON, DESC);

			BUTTON_COMP.SetActive(true);
		} else {
			base.handleEvent(eventName, param);
		}
	}
	
	private void onRequest()
	{
		// Sends the bag indices of the first g_c_a gems as gem_idx1, gem_idx2 and so on. m_gems
		// must hold at least g_c_a instances.
		int cellsCount = (int)GameDataCenter.D["g_c_a"];
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("is_tut", TutorialMgr.getInstance().isActive()? 1 : 0);
		for (int i = 0; i < cellsCount; ++i) {
			form.AddField("gem_idx" + (i + 1), Inventory.getInstance().getIndexInBag(m_gems.m_insts[i].m_index));
		}		
		WWWMgr.getInstance().baseRequest("http://203.0.113.1/ff/api_gem_composite.php", form, onCompositeSucceeded, (error) => {
			Global.getInstance().alert(error);
		});
	}

	public void onClickComposite()
	{
        // The cost is recomputed and checked before any prompt. If coins are short, the coin
        // exchange dialog opens and the request is never sent.
        if (!TutorialMgr.getInstance().isActive()) {
    		int qa = (int)GameDataCenter.D["s_qa_" + (int)m_gems.m_insts[0].m_data["gid"]];
    		m_reqCoins = (int)GameDataCenter.D["g_c_c_" + qa];
    		int coins = GameDataSerializer.L("Coins");
    		if (coins < m_reqCoins) {
    			Global.getInstance().openDiamonds2CoinsDialog();
    			return;
    		}
        }

        // Follows the same prompt pattern as the wash dialog, using the craft_prompt preference.
        if (TutorialMgr.getInstance().isActive()) {
            onRequest();
        } else if (UnityEngine.PlayerPrefs.GetInt("craft_prompt",1) == 1) {
            Global.getInstance().setConfirmDontShowAgainAction((dontShow) => {
                UnityEngine.PlayerPrefs.SetInt("craft_prompt", dontShow? 0 : 1);
            });
            Global.getInstance().confirm(0, m_reqCoins, () => {
                onRequest();
            }, null, true);
        } else {
            onRequest();
        }
	}
	
	/// <summary>
	/// All six slot handlers route to onClickGem, which opens the same selection list.
	/// </summary>
	public void onClickGem1()
	{
		onClickGem(0);
	}

	public void onClickGem2()
	{
		onClickGem(1);
	}

	public void onClickGem3()
	{
		onClickGem(2);
	}
	
	public void onClickGem4()
	{
		onClickGem(3);
	}
	
	public void onClickGem5()
	{
		onClickGem(4);
	}
	
	public void onClickGem6()
	{
		onClickGem(5);
	}
	
	private void onCompositeSucceeded(string response)
	{
		// The reply body is not read. Reaching this callback alone triggers the local update.
		BUTTON_COMP.SetActive(false);

        if (!TutorialMgr.getInstance().isActive()) {
    		GameDataSerializer.UC(-m_reqCoins);
        }

		// Every instance held in m_gems is removed from the inventory before the new gem, with id
		// gid + 4, is added.
		foreach (var inst in m_gems.m_insts) {
			Inventory.getInstance().destroySpecial(inst.m_index);
		}
		SpecialInstance new_gem = ItemManager.getInstance().factory((int)m_gems.m_insts[0].m_data["gid"]
                                                          + 4);
		Inventory.getInstance().addSpecial(new_gem);

		foreach(var obj in PLUSES) {
			obj.SetActive(true);
		}
        // Slots go back to the empty frame, and the coin cost is hidden until the next selection.
        for (int i = 0; i < FRAMES.Count; ++i) {
            ICONS[i].gameObject.SetActive(false);
            FRAMES[i].spriteName = "gear_frame_1";
        }
		ICON_COIN.SetActive(false);
		LABEL_COINS.gameObject.SetActive(false);
		
		// TUTORIAL
        DialogMgr.getInstance().broadcastEvent("tut_gems_comp_completed");
	}
	
	private void onClickGem(int index)
	{
		DialogMgr.getInstance().pushDialog("GemCompositeList");
		// TUTORIAL
        DialogMgr.getInstance().broadcastEvent("tut_gems_open_comp_list");
	}
}
