/*
 * Rerolls a gear's sub-attributes in two ways: a normal wash paid in coins, or an advanced wash
 * paid in diamonds that keeps the locked attributes. Setting Gear fills the labels and shows one
 * lock toggle per sub-attribute. Toggling a lock switches which wash button and cost title are
 * visible. Clicking a wash button runs conditionCheck, may ask for confirmation, then posts a form
 * to the server. washSucceeded charges the cost, stores the returned gear data, shows messages and
 * effects, and broadcasts events so that other dialogs can refresh.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class PopupDialog_GearWash : PopupDialog_GearCommon
{
	public UILabel LABEL_TITLE;
	public UILabel LABEL_TITLE_COINS;
	public UILabel LABEL_TITLE_DIAMONDS;
	public UILabel LABEL_VALUE_COINS;
	public UILabel LABEL_VALUE_DIAMONDS;	
	public UILabel LABEL_BUTTON_WASH;
	public UILabel LABEL_BUTTON_ADVANCED_WASH;
	public UILabel LABEL_TIPS;
	public GameObject BUTTON_WASH;
	public GameObject BUTTON_ADVANCED;

	public List<UIToggle> LOCKS;
	public List<UILabel> LABEL_ATTRIBUTES;

    public UIPanel TUTORIAL_PANEL_WASH;

	/// <summary>
	/// Number of sub-attributes, taken as the gear's qa minus one. It also bounds every loop over
	/// LOCKS.
	/// </summary>
	private int m_subs;
	/// <summary>
	/// Remembers which kind of wash was last sent, so washSucceeded knows whether to charge coins
	/// or diamonds.
	/// </summary>
	private bool m_isNormal;

    public bool IsWearing { get; set; }
    public int WoreIndex { get; set; } // item index in wore list
    /// <summary>
    /// Sent together with WoreIndex when IsWearing is true. It also forms part of the key for the
    /// wearing-refresh event.
    /// </summary>
    public int FairyIndex { get; set; }

    /// <summary>
    /// m_inst must be assigned before the remaining steps, because updateBaseData and the later
    /// requests read it.
    /// </summary>
    public SpecialInstance Gear {
        set {
            m_inst = value;
            updateBaseData(m_inst.m_data, false);
            PopupDialog_GearCommon.updateAttributes(value.m_data, SCORE, LABEL_ATTRIBUTES);
            // For example, qa 4 gives m_subs 3: toggles 0 to 2 are shown unchecked and toggle 3 is
            // hidden. With fewer than two subs this only logs a tip, and conditionCheck blocks any
            // wash later.
            m_subs = (int)value.m_data["qa"] - 1;
            if (m_subs < 2) {
                Debug.Log(Locale.getString("WASH_FAIL_TIP1"));
            }
            for (int i = 0; i < m_subs; ++i) {
                LOCKS[i].gameObject.SetActive(true);
                LOCKS[i].value = false;
            }
            for (int i = m_subs; i < 4; ++i) {
                LOCKS[i].gameObject.SetActive(false);
            }
            if (TutorialMgr.getInstance().isActive()) {
                TutorialMgr.getInstance().PANEL_BUTTON_GEAR_WASH_WASH = TUTORIAL_PANEL_WASH;
            }
        }
	}
	
	private void onRequest()
	{
		// reset all checkboxes
		for (int i = 0; i < m_subs; ++i) {
			LOCKS[i].value = false;
		}

		// send request
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("is_tut", TutorialMgr.getInstance().isActive()? 1 : 0);
		// A normal wash always reports zero locks, matching the checkboxes cleared above.
		form.AddField("locks", 0);
		form.AddField("lock1", 0);
		form.AddField("lock2", 0);
        form.AddField("is_wearing", IsWearing? 1 : 0);
        if (IsWearing) {
            form.AddField("fairy", FairyIndex);
            form.AddField("wore_idx", WoreIndex);
        } else {
            int inv_idx = Inventory.getInstance().getIndexInBag(m_inst.m_index);
            form.AddField("idx", inv_idx);
        }
        // On failure, the error string is shown in an alert. On success, washSucceeded parses the
        // reply.
        WWWMgr.getInstance().baseRequest("http://203.0.113.1/ff/api_gear_wash.php", form, washSucceeded, (error) => {
            Global.getInstance().alert(error);
        });
	}
	
	public void onClickWash()
	{
        // When coins are short this opens the coin exchange dialog and stops.
        if(!conditionCheck(true)) {
            return;
        }
        m_isNormal = true;

        // The tutorial sends at once. Otherwise a confirmation appears while the wash_prompt
        // preference is 1, which is its default, and the don't-show-again choice stores 0 to skip
        // it next time.
        if (TutorialMgr.getInstance().isActive()) {
            onRequest();
        } else if (UnityEngine.PlayerPrefs.GetInt("wash_prompt",1) == 1) {
            Global.getInstance().setConfirmDontShowAgainAction((dontShow) => {
                UnityEngine.PlayerPrefs.SetInt("wash_prompt", dontShow? 0 : 1);
            });
            Global.getInstance().confirm(0, (int)GameDataCenter.D["w_c"], () => {
                onRequest();
            }, null, true);
        } else {
            onRequest();
        }
	}

	private void onAdvancedRequest()
	{
		int index = 0;
		// Holds the indices of up to two locked attributes. tooManyLocks keeps at least two
		// attributes unlocked, so with four subs at most two can be locked. Locks on toggles 0 and
		// 2 send locks=2, lock1=0 and lock2=2. Unused slots are sent as 0.
		int[] buffer = new int[2];
		for (int i = 0; i < m_subs; ++i) {
			if (LOCKS[i].value) {
				buffer[index++] = i;
			}
		}		

		// send request
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
        // The advanced wash is always reported as outside the tutorial.
        form.AddField("is_tut", 0);
		form.AddField("locks", index);
		form.AddField("lock1", buffer[0]);
		form.AddField("lock2", buffer[1]);
        form.AddField("is_wearing", IsWearing? 1 : 0);
        if (IsWearing) {
            form.AddField("fairy", FairyIndex);
            form.AddField("wore_idx", WoreIndex);
        } else {
            int inv_idx = Inventory.getInstance().getIndexInBag(m_inst.m_index);
            form.AddField("idx", inv_idx);
        }
        WWWMgr.getInstance().baseRequest("http://203.0.113.1/ff/api_gear_wash.php", form, washSucceeded, (error) => {
            Global.getInstance().alert(error);
        });
	}
	
	public void onClickAdvancedWash()
	{
        // When diamonds are short this opens the payment dialog and stops.
        if (!conditionCheck(false)) {
            return;
        }
        // The advanced wash has no tutorial shortcut; only the adv_wash_prompt preference decides
        // whether to confirm first.
        m_isNormal = false;

        if (UnityEngine.PlayerPrefs.GetInt("adv_wash_prompt",1) == 1) {
            Global.getInstance().setConfirmDontShowAgainAction((dontShow) => {
                UnityEngine.PlayerPrefs.SetInt("adv_wash_prompt", dontShow? 0 : 1);
            });
            Global.getInstance().confirm((int)GameDataCenter.D["w_d"], 0, () => {
                onAdvancedRequest();
            }, null, true);
        } else {
            onAdvancedRequest();
        }
	}

	/// <summary>
	/// The four toggle handlers each route to handleClickedLock with their own entry of LOCKS.
	/// </summary>
	public void onToggleLock1(GameObject go)
	{
		handleClickedLock(LOCKS[0]);
	}

	public void onToggleLock2(GameObject go)
	{
		handleClickedLock(LOCKS[1]);
	}

	public void onToggleLock3(GameObject go)
	{
		handleClickedLock(LOCKS[2]);
	}

	public void onToggleLock4(GameObject go)
	{
		handleClickedLock(LOCKS[3]);
	}

	public override void onOpen(int param, object param2 = null)
	{
        base.onOpen(param);

		LABEL_TITLE.text = Locale.getString("TITLE_WASH");
		LABEL_TITLE_COINS.text = Locale.getString("TITLE_COINS_NEEDED");
		LABEL_TITLE_DIAMONDS.text = Locale.getString("TITLE_DIAMONDS_NEEDED");
		LABEL_BUTTON_WASH.text = Locale.getString("WASH");
		LABEL_BUTTON_ADVANCED_WASH.text = Locale.getString("ADVANCED_WASH");
		LABEL_TIPS.text = Locale.getString("WASH_TIPS");

		updateCostTexts();
	}

	public override void handleEvent(string eventName, object param)
	{
		switch (eventName) {
		// Both events can change the player's balance, so the cost labels are recolored.
		case "coins_exchange_complete":
			// pass through
		case "diamonds_payment_complete":
			updateCostTexts();
			break;
		default:
			base.handleEvent(eventName, param);
			break;
		}
	}

	private void updateCostTexts()
	{
		// Costs are read from the config keys w_c and w_d. An unaffordable amount is wrapped in
		// NGUI's red color tag, and [-] closes that tag.
		LABEL_VALUE_COINS.text = "" + (int)GameDataCenter.D["w_c"];
		LABEL_VALUE_DIAMONDS.text = "" + (int)GameDataCenter.D["w_d"];
		if (!isCoinsEnough()) {
			LABEL_VALUE_COINS.text = "[ff0000]" + LABEL_VALUE_COINS.text + "[-]";
		}
		if (!isDiamondsEnough()) {
			LABEL_VALUE_DIAMONDS.text = "[ff0000]" + LABEL_VALUE_DIAMONDS.text + "[-]";
		}
	}

	private void handleClickedLock(UIToggle toggle)
	{
		// The toggle already holds its new value here. Switching a lock on when that leaves fewer
		// than two attributes unlocked undoes the switch and shows an alert.
		if (toggle.value && tooManyLocks()) {
			toggle.value = false;
			Global.getInstance().alert(Locale.getString("WASH_TOO_MANY_LOCKS"));
		}

		// Any lock means only the advanced wash with its diamond cost is offered. With zero locks,
		// the normal wash and coin cost return.
		if (locksCount() > 0) {
			BUTTON_WASH.SetActive(false);
			BUTTON_ADVANCED.SetActive(true);
			LABEL_TITLE_COINS.gameObject.SetActive(false);
			LABEL_TITLE_DIAMONDS.gameObject.SetActive(true);
		} else {
			BUTTON_WASH.SetActive(true);
			BUTTON_ADVANCED.SetActive(false);
			LABEL_TITLE_COINS.gameObject.SetActive(true);
			LABEL_TITLE_DIAMONDS.gameObject.SetActive(false);
		}
	}

	private bool isCoinsEnough()
	{
		int cost = (int)GameDataCenter.D["w_c"];
		int coins = GameDataSerializer.L("Coins");
		return coins >= cost;
	}

	private bool isDiamondsEnough()
	{
		int cost = (int)GameDataCenter.D["w_d"];
		int diamonds = GameDataSerializer.L("Diamonds");
		return diamonds >= cost;
	}

	private bool conditionCheck(bool isNormalWash)
	{
		// The sub-attribute check comes before the currency checks, so a gear with too few subs
		// never opens a purchase dialog.
		if (m_subs < 2) {
			Global.getInstance().alert(Locale.getString("WASH_FAIL_TIP1"));
			return false;
		}

        if (isNormalWash) {
            // The normal wash skips the coin check during the tutorial, which matches
            // washSucceeded not charging coins then.
            if (!TutorialMgr.getInstance().isActive() && !isCoinsEnough()) {
				Global.getInstance().openDiamonds2CoinsDialog();
				return false;
			}
		} else {
			if (!isDiamondsEnough()) {
				Global.getInstance().openPaymentDialog(-1);
				return false;
			}
		}

		return true;
	}

	private bool tooManyLocks()
	{
		int count = locksCount();
		// For example, m_subs 3 with 2 locked leaves 1 unlocked, which is below 2 and so too many.
		return m_subs - count < 2;
	}

	private int locksCount()
	{
		int count = 0;
		for (int i = 0; i < m_subs; ++i) {
			if (LOCKS[i].value) {
				++count;
			}
		}
		return count;
	}

	private void washSucceeded(string response)
	{
        // A reply starting with "S" carries the new gear JSON after the first '|'. Any other reply
        // is ignored without a message.
        char[] charSeps = new char[] {'|'};
        string[] resultSeps = response.Split(charSeps);
        if (resultSeps[0] == "S") {
			JsonData data = JsonMapper.ToObject(resultSeps[1]);
			if (m_isNormal) {
                // A tutorial normal wash costs nothing and instead dismisses the tutorial panel.
                if (!TutorialMgr.getInstance().isActive()) {
                    GameDataSerializer.UC(-(int)GameDataCenter.D["w_c"]);
                } else {
                    // tutorial: broadcast tut_wash_clicked for dismissing tutorial panel
                    DialogMgr.getInstance().broadcastEvent("tut_wash_clicked");
                }
			} else {
				GameDataSerializer.UD(-(int)GameDataCenter.D["w_d"]);
			}

			// update data
            Inventory.getInstance().setSpecial(data, m_inst.m_index);
            // A null score label is passed here, so only the attribute labels are refreshed.
            PopupDialog_GearCommon.updateAttributes(data, null, LABEL_ATTRIBUTES);
			
			showSucceededMessages();

			AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_GEAR_WASH);

			// broadcast an event for refreshing GearStrengthen
            DialogMgr.getInstance().broadcastEvent("gear_wash_complete", data);

			// effects
			for (int i = 0; i < m_subs; ++i) {
				if (!LOCKS[i].value) {
					var effect = ResidentPrefabs.getInstance().WASH_EFFECTS[i];
					effect.gameObject.SetActive(true);
					effect.Play();
				}
			}

            // broadcast event for refreshing stats if this gear is wearing
            if (IsWearing) {
                List<object> objList = new List<object>();
                // Key has the form "f<FairyIndex>g<WoreIndex>": fairy 1 and worn slot 2 give
                // "f1g2". It is followed by the gear instance.
                objList.Add("f" + FairyIndex + "g" + WoreIndex);
                objList.Add(m_inst);
                DialogMgr.getInstance().broadcastEvent("gear_wash_wearing_complete", objList);
            }
        }
	}

	private void showSucceededMessages()
	{
		// Reads m_inst.m_data, which is expected to hold the washed values after setSpecial.
		int qa = (int)m_inst.m_data["qa"];
		int attribute = 0;
		// Runs for i from 1 to qa - 1, one message per sub-attribute, reading keys a1, v1, a2, v2
		// and so on.
		for (int i = 1; i < qa; ++i) {
			// new attribute
			attribute = (int)m_inst.m_data["a" + i] + 1;
			int value = (int)(double)m_inst.m_data["v" + i];
            string message = Locale.getString("ATTRIBUTE_NAME_" + attribute) + " +" + value;
            ScreenMessageMgr.getInstance().showMessage(message);
		}
	}
}
