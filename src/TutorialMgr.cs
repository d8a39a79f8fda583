/*
 * Runs the tutorial. init reads per-suite completion flags from JSON, builds the pending suites,
 * registers this object with DialogMgr for the tutorial event names, and fetches the bag when
 * anything is pending. checkActivation starts the first pending suite whose own check passes;
 * Update then ticks it each frame, and handleEvent forwards button and dialog-end events to it. On
 * tut_suite_complete the suite number is uploaded and the suite is released and dropped; a
 * successful upload starts the next eligible suite. Dialog text arrives with tut_dialog_start and
 * goes into a PagedDialog on the shared tutorial HUD, which onClickDialog advances.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialMgr : MonoBehaviour, DialogMgr.EventListener
{
    /// <summary>
    /// Depth that TutorialStage_ClickButton gives the highlighted panel while its step runs;
    /// release puts the old depth back.
    /// </summary>
    public const int FOCUS_PANEL_DEPTH = 140;
    /// <summary>
    /// Number of suites: init reads flags "t0" to "t6" and factory maps 0 to 6, so all three must
    /// agree.
    /// </summary>
    private const int TUT_SUITES = 7;

    /// <summary>
    /// These are the panels that click stages point the arrow at and raise; a stage reads the
    /// transform and depth of its panel, so that panel must be assigned.
    /// </summary>
    public UIPanel PANEL_BUTTON_SEL_CHAR;
    public UIPanel PANEL_BUTTON_SEL_CHAR_BACK;
    public UIPanel PANEL_BUTTON_GOTO_SHOP;
    public UIPanel PANEL_BUTTON_START_GAME;
    public UIPanel PANEL_BUTTON_GO_HOME;
    public UIPanel PANEL_BUTTON_MAGNET;
    public UIPanel PANEL_BUTTON_RUSH;
    public UIPanel PANEL_BUTTON_BUY;
    public UIPanel PANEL_BUTTON_ATTRIBS;
    public UIPanel PANEL_BUTTON_SKILL_UPGRADE;
    public UIPanel PANEL_BUTTON_ATTRIBS_BACK;
    public UIPanel PANEL_BUTTON_GEARS;
    public UIPanel PANEL_BUTTON_GEAR1;
    public UIPanel PANEL_BUTTON_GEAR_TO_EQUIP;
    public UIPanel PANEL_BUTTON_BAG;
    public UIPanel PANEL_BUTTON_BAG_GEAR;
    public UIPanel PANEL_BUTTON_GEAR_GEM_INALY;
    public UIPanel PANEL_BUTTON_GEAR_WASH;
    public UIPanel PANEL_BUTTON_GEAR_WASH_WASH;
    public UIPanel PANEL_BUTTON_GEAR_FUSE;
    public UIPanel PANEL_BUTTON_GEAR_FUSE_AUTO;
    public UIPanel PANEL_BUTTON_GEAR_FUSE_FUSE;
    public UIPanel PANEL_BUTTON_GEAR_ENCHANT;
    public UIPanel PANEL_BUTTON_GEAR_ITEM;
    public UIPanel PANEL_BUTTON_GEAR_ENCHANT_ENCHANT;
    public UIPanel PANEL_BUTTON_GEMS_COMPOSTION;
    public UIPanel PANEL_BUTTON_GEM_INLAY_HOLE;
    public UIPanel PANEL_BUTTON_GEAR_DRILL;
    public UIPanel PANEL_BUTTON_GEM;
    public UIPanel PANEL_BUTTON_COMP_ON_SPECIAL_OP;
    public UIPanel PANEL_BUTTON_OPEN_COMP_LIST;
    public UIPanel PANEL_BUTTON_GEM_TO_COMP;
    public UIPanel PANEL_BUTTON_COMP;
    public UIPanel PANEL_NICKNAME_SET;
    public UIPanel PANEL_BUTTON_ACCOUNT;
    public List<UILabel> D;
    /// <summary>
    /// TutorialStage_ClickButton shows and positions the arrow, its tip label and its tween;
    /// closeHUD hides them.
    /// </summary>
    public GameObject TUTORIAL_ARROW;
    public UILabel TUTORIAL_ARROW_TIPS;
    public TweenPosition TUTORIAL_TWEEN_POSITION;

    /// <summary>
    /// Gates handleEvent and Update; while it is false, broadcast events are dropped rather than
    /// kept for later.
    /// </summary>
    bool m_enabled = false;
    /// <summary>
    /// Completion flags keyed by "t" plus the suite number, with 0 meaning pending; handleEvent
    /// writes 1 when a suite finishes.
    /// </summary>
    JsonData m_completeState;
    /// <summary>
    /// Holds only pending suites, in ascending suite number; once entries are removed, a list
    /// position no longer equals a suite number.
    /// </summary>
    List<TutorialSuite> m_suites = new List<TutorialSuite>();
    /// <summary>
    /// Position in m_suites of the running suite, or -1 when none runs, so at most one suite runs
    /// at a time.
    /// </summary>
    int m_curSuite = -1;
    /// <summary>
    /// Dialog currently on the tutorial HUD; it is null between tut_dialog_end and the next
    /// tut_dialog_start.
    /// </summary>
    PagedDialog m_pagedDialog;
    /// <summary>
    /// TutorialStage_1_8 sets this in its init and TutorialStage_1_9 clears it in its init; init
    /// resets it to false.
    /// </summary>
    public bool IsFirstPlay
    {
        get; set;
    }
    /// <summary>
    /// TutorialStage_1_18 sets this and TutorialStage_1_19 clears it; init resets it to false.
    /// </summary>
    public bool IsSecondPlay
    {
        get; set;
    }
    public bool TopGear
    {
        get; set;
    }
    public bool SetGemInlay
    {
        get; set;
    }
    public bool SetGemComposition
    {
        get; set;
    }
    public int CompositionGemId
    {
        get; set;
    }
    public bool SetGearFuse
    {
        get; set;
    }
    public bool SetGearWash
    {
        get; set;
    }
    public bool SetGearEnchant
    {
        get; set;
    }

    /// <summary>
    /// Advances the tutorial dialog. When no page is left it clears the shown text and broadcasts
    /// the end event, so a dialog opened on that event keeps its first page.
    /// </summary>
    public void onClickDialog()
    {
        // Clicks with no open dialog do nothing; after the last page the tut_dialog_end branch
        // nulls m_pagedDialog, so further clicks are ignored until the next tut_dialog_start.
        if (m_pagedDialog != null)
        {
            if (!m_pagedDialog.gotoNextPage())
            {
                ResidentPrefabs.getInstance().HUD_TUTORIAL_WORDS.text = string.Empty;
                DialogMgr.getInstance().broadcastEvent("tut_dialog_end");
            }
        }
    }

    /// <summary>
    /// This is the only dispatch point for registered names: a new event needs a branch here plus
    /// its removeEvent and addListener lines in init, or it is never handled.
    /// </summary>
    public void handleEvent(string eventName, object param)
    {
        if (!m_enabled)
        {
            return;
        }

        // These events can make a suite eligible, so they retry activation; checkActivation
        // returns at once while a suite runs.
        if (eventName == "tut_interest_challenge_result" || eventName == "tut_interest_level_up")
        {
            checkActivation();
        }
        else if (eventName == "tut_suite_complete")
        {
            // The suite number is read before RemoveAt below, because m_curSuite is only a list
            // position and the entry is about to disappear. This relies on m_curSuite naming the
            // running suite when the event arrives.
            var completedIndex = m_suites[m_curSuite].Index;
            WWWForm form = new WWWForm();
            form.AddField("userid", GameDataSerializer.getInstance().UserID);
            form.AddField("tut", m_suites[m_curSuite].Index);
            // The success handler, onTutStateUploadSucceeded, is what starts the next suite; a
            // request error only shows an alert.
            WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_tutorial_set.php", form, onTutStateUploadSucceeded, (string error) =>
            {
                Global.getInstance().alert(error);
            });
            m_suites[m_curSuite].release();
            // RemoveAt shifts later suites down one slot, which is why m_curSuite is cleared
            // rather than kept. Example: pending suites 2, 3 and 5 with 3 running at position 1
            // leave 2 and 5, and "t3" becomes 1.
            m_suites.RemoveAt(m_curSuite);
            m_completeState["t" + completedIndex] = 1;
            m_curSuite = -1;
        }
        else if (eventName == "tut_dialog_start")
        {
            // Any open dialog is replaced. param must be the text, because param as string yields
            // null for any other type. The first page is shown at once.
            ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT.SetActive(true);
            m_pagedDialog = new PagedDialog();
            m_pagedDialog.init(ResidentPrefabs.getInstance().HUD_TUTORIAL_WORDS, param as string);
            m_pagedDialog.gotoNextPage();
        }
        else if (eventName == "tut_dialog_end")
        {
            // The end is passed on so that the running suite can react to the dialog closing.
            m_pagedDialog = null;
            ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT.SetActive(false);
            if (m_curSuite != -1)
            {
                m_suites[m_curSuite].handleEvent(eventName);
            }
        }
        else if (eventName == "tut_char_sel_clicked" ||
            eventName == "tut_char_sel_back_clicked" ||
            eventName == "tut_goto_shop_clicked" ||
            eventName == "tut_start_game_clicked" ||
            eventName == "tut_go_home_clicked" ||
            eventName == "tut_rush_clicked" ||
            eventName == "tut_buy_consumable_clicked" ||
            eventName == "tut_attribs_clicked" ||
            eventName == "tut_skill_upgrade_clicked" ||
            eventName == "tut_attribs_back_clicked" ||
            eventName == "tut_gears_clicked" ||
            eventName == "tut_gear1_clicked" ||
            eventName == "tut_gear_sel_clicked" ||
            eventName == "tut_bag_clicked" ||
            eventName == "tut_gear_in_bag_clicked" ||
            eventName == "tut_gems_button_clicked" ||
            eventName == "tut_hole_clicked" ||
            eventName == "tut_gem_clicked" ||
            eventName == "tut_wash_button_clicked" ||
            eventName == "tut_wash_clicked" ||
            eventName == "tut_fuse_button_clicked" ||
            eventName == "tut_fuse_auto_clicked" ||
            eventName == "tut_fuse_clicked" ||
            eventName == "tut_enchant_button_clicked" ||
            eventName == "tut_enchant_item_clicked" ||
            eventName == "tut_enchant_clicked" ||
            eventName == "tut_drill_clicked" ||
            eventName == "tut_comp_on_special_op" ||
            eventName == "tut_gems_open_comp_list" ||
            eventName == "tut_gems_comp_gem_selected" ||
            eventName == "tut_gems_comp_completed" ||
            eventName == "tut_nickname_updated" ||
            eventName == "tut_account_clicked")
        {
            // Click events count only while a suite runs; otherwise they are dropped.
            if (m_curSuite != -1)
            {
                m_suites[m_curSuite].handleEvent(eventName);
            }
        }
    }

    /// <summary>
    /// Can be called more than once: it re-registers the listeners and rebuilds the pending list
    /// from data, which must hold integer entries "t0" to "t6".
    /// </summary>
    public void init(JsonData data)
    {
        m_completeState = data;

        DialogMgr dmgr = DialogMgr.getInstance();
        // Removing before adding keeps a second init from registering the same events again.
        // removeEvent drops every listener for that name.
        dmgr.removeEvent("tut_interest_challenge_result");
        dmgr.removeEvent("tut_interest_level_up");
        dmgr.removeEvent("tut_suite_complete");
        dmgr.removeEvent("tut_dialog_start");
        dmgr.removeEvent("tut_dialog_end");
        dmgr.removeEvent("tut_char_sel_clicked");
        dmgr.removeEvent("tut_char_sel_back_clicked");
        dmgr.removeEvent("tut_goto_shop_clicked");
        dmgr.removeEvent("tut_start_game_clicked");
        dmgr.removeEvent("tut_go_home_clicked");
        dmgr.removeEvent("tut_rush_clicked");
        dmgr.removeEvent("tut_buy_consumable_clicked");
        dmgr.removeEvent("tut_attribs_clicked");
        dmgr.removeEvent("tut_skill_upgrade_clicked");
        dmgr.removeEvent("tut_attribs_back_clicked");
        dmgr.removeEvent("tut_gears_clicked");
        dmgr.removeEvent("tut_gear1_clicked");
        dmgr.removeEvent("tut_gear_sel_clicked");
        dmgr.removeEvent("tut_bag_clicked");
        dmgr.removeEvent("tut_gear_in_bag_clicked");
        dmgr.removeEvent("tut_gems_button_clicked");
        dmgr.removeEvent("tut_hole_clicked");
        dmgr.removeEvent("tut_gem_clicked");
        dmgr.removeEvent("tut_wash_button_clicked");
        dmgr.removeEvent("tut_wash_clicked");
        dmgr.removeEvent("tut_fuse_button_clicked");
        dmgr.removeEvent("tut_fuse_auto_clicked");
        dmgr.removeEvent("tut_fuse_clicked");
        dmgr.removeEvent("tut_enchant_button_clicked");
        dmgr.removeEvent("tut_enchant_item_clicked");
        dmgr.removeEvent("tut_enchant_clicked");
        dmgr.removeEvent("tut_drill_clicked");
        dmgr.removeEvent("tut_comp_on_special_op");
        dmgr.removeEvent("tut_gems_open_comp_list");
        dmgr.removeEvent("tut_gems_comp_gem_selected");
        dmgr.removeEvent("tut_gems_comp_completed");
        dmgr.removeEvent("tut_nickname_updated");
        dmgr.removeEvent("tut_account_clicked");

        dmgr.addListener("tut_interest_challenge_result", this);
        dmgr.addListener("tut_interest_level_up", this);
        dmgr.addListener("tut_suite_complete", this);
        dmgr.addListener("tut_dialog_start", this);
        dmgr.addListener("tut_dialog_end", this);
        dmgr.addListener("tut_char_sel_clicked", this);
        dmgr.addListener("tut_char_sel_back_clicked", this);
        dmgr.addListener("tut_goto_shop_clicked", this);
        dmgr.addListener("tut_start_game_clicked", this);
        dmgr.addListener("tut_go_home_clicked", this);
        dmgr.addListener("tut_rush_clicked", this);
        dmgr.addListener("tut_buy_consumable_clicked", this);
        dmgr.addListener("tut_attribs_clicked", this);
        dmgr.addListener("tut_skill_upgrade_clicked", this);
        dmgr.addListener("tut_attribs_back_clicked", this);
        dmgr.addListener("tut_gears_clicked", this);
        dmgr.addListener("tut_gear1_clicked", this);
        dmgr.addListener("tut_gear_sel_clicked", this);
        dmgr.addListener("tut_bag_clicked", this);
        dmgr.addListener("tut_gear_in_bag_clicked", this);
        dmgr.addListener("tut_gems_button_clicked", this);
        dmgr.addListener("tut_hole_clicked", this);
        dmgr.addListener("tut_gem_clicked", this);
        dmgr.addListener("tut_wash_button_clicked", this);
        dmgr.addListener("tut_wash_clicked", this);
        dmgr.addListener("tut_fuse_button_clicked", this);
        dmgr.addListener("tut_fuse_auto_clicked", this);
        dmgr.addListener("tut_fuse_clicked", this);
        dmgr.addListener("tut_enchant_button_clicked", this);
        dmgr.addListener("tut_enchant_item_clicked", this);
        dmgr.addListener("tut_enchant_clicked", this);
        dmgr.addListener("tut_drill_clicked", this);
        dmgr.addListener("tut_comp_on_special_op", this);
        dmgr.addListener("tut_gems_open_comp_list", this);
        dmgr.addListener("tut_gems_comp_gem_selected", this);
        dmgr.addListener("tut_gems_comp_completed", this);
        dmgr.addListener("tut_nickname_updated", this);
        dmgr.addListener("tut_account_clicked", this);

        // Clears the running position and starts a fresh list, so no suite is active until
        // checkActivation picks one.
        m_curSuite = -1;
        m_suites = new List<TutorialSuite>();
        // Only flags equal to 0 become suites. Example: with t0 = 1, t2 = 1 and all others 0, this
        // builds suites 1, 3, 4, 5 and 6 at positions 0 to 4.
        for (int i = 0; i < TUT_SUITES; ++i)
        {
            if ((int)m_completeState["t" + i] == 0)
            {
                m_suites.Add(factory(i));
            }
        }
        // With nothing pending the GameObject is deactivated, so Unity stops calling Update; the
        // DialogMgr registrations stay in place.
        if (m_suites.Count == 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        ResidentPrefabs.getInstance().HUD_TUTORIAL_TIPS_SUPER_WEAPON.text = Locale.getString("TUT_TIPS_SUPER_WEAPON");
        ResidentPrefabs.getInstance().HUD_TUTORIAL_TIPS_CONSUMABLE_ITEM.text = Locale.getString("TUT_TIPS_CONSUMABLE_ITEM");

        IsFirstPlay = false;
		IsSecondPlay = false;

        // The bag is fetched only when a suite is pending. The raw response goes to
        // Inventory.deserializeBag, and an error string is shown as an alert.
        if (m_suites.Count > 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("userid", GameDataSerializer.getInstance().UserID);
            WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_bag.php", form, (string response) =>
            {
                Inventory.getInstance().deserializeBag(response);
            }, (string err) =>
            {
                Global.getInstance().alert(err);
            });
        }
    }

    /// <summary>
    /// Starts the first pending suite in list order whose own checkActivation returns true, then
    /// calls its init, so lower suite numbers win when several are eligible. Does nothing while a
    /// suite runs or when none is eligible.
    /// </summary>
    public void checkActivation()
    {
        if (m_curSuite != -1)
        {
            return;
        }
        for (int i = 0; i < m_suites.Count; ++i)
        {
            if (m_suites[i].checkActivation())
            {
                m_curSuite = i;
                m_suites[i].init();
                break;
            }
        }
    }

    /// <summary>
    /// Only toggles the gate; it neither starts nor stops a suite.
    /// </summary>
    public void setEnabled(bool enabled)
    {
        m_enabled = enabled;
    }

    /// <summary>
    /// Hides both tutorial roots, the three masks, the arrow and its tip label, but leaves
    /// m_curSuite and m_pagedDialog unchanged.
    /// </summary>
    public void closeHUD()
    {
        ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT.SetActive(false);
        ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT2.SetActive(false);
        ResidentPrefabs.getInstance().HUD_TUTORIAL_FULL_MASK.SetActive(false);
        ResidentPrefabs.getInstance().HUD_TUTORIAL_SEL_CHAR_MASK.SetActive(false);
        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(false);
        TUTORIAL_ARROW.SetActive(false);
        TUTORIAL_ARROW_TIPS.gameObject.SetActive(false);
    }

    /// <summary>
    /// True from the moment checkActivation starts a suite until tut_suite_complete removes it.
    /// </summary>
    public bool isActive()
    {
        return (m_curSuite != -1);
    }

    /// <summary>
    /// The response is split on '|'. A first token of "S" means the flag was stored, so a voice
    /// clip plays and the next eligible suite starts; any other first token shows the second token
    /// as an alert.
    /// </summary>
    private void onTutStateUploadSucceeded(string response)
    {
        string[] tokens = response.Split('|');
        if (tokens[0] == "S")
        {
            AudioPlayer.getInstance().playVoiceMisc(5);
            checkActivation();
        }
        else
        {
            Global.getInstance().alert(tokens[1]);
        }
    }

    /// <summary>
    /// Maps 0 to 6 onto TutorialSuite1 to TutorialSuite7 and passes the number to the constructor;
    /// any other number gives null.
    /// </summary>
    private TutorialSuite factory(int index)
    {
        if (index == 0) return new TutorialSuite1(index);
        if (index == 1) return new TutorialSuite2(index);
        if (index == 2) return new TutorialSuite3(index);
        if (index == 3) return new TutorialSuite4(index);
        if (index == 4) return new TutorialSuite5(index);
        if (index == 5) return new TutorialSuite6(index);
        if (index == 6) return new TutorialSuite7(index);
        return null;
    }
    
    /// <summary>
    /// Ticks the running suite once per frame; nothing happens while disabled or when no suite
    /// runs.
    /// </summary>
    void Update()
    {
        if (!m_enabled)
        {
            return;
        }
        if (m_curSuite == -1)
        {
            return;
        }
        m_suites[m_curSuite].update();
    }

    /// <summary>
    /// Makes this component the one getInstance returns. Before any Awake getInstance gives null,
    /// and a later Awake replaces an earlier one.
    /// </summary>
    void Awake()
    {
       s_singleton = this;      
    }


    static TutorialMgr s_singleton;
    public static TutorialMgr getInstance()
    {
        return s_singleton;
    }
}
