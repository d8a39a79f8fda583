/*
 * Feeds six other gears into one target gear to add fuse experience and, by the server's reply,
 * fuse levels. Slots are filled one at a time through the gear selection dialog, which reports
 * back through handleEvent, or all at once by onClickAuto, which picks the lowest-scoring gears.
 * m_selectedList and m_slotIndexMapping must change together, and the fuse button shows only when
 * six gears are chosen. onRequest sends the chosen bag indices with the target, then applies the
 * returned experience and fuse level, removes fed gears when told and resets the slots.
 * updateExpAndCoins starts a tween that Update reads each frame to slide the experience bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PopupDialog_GearFuse : PopupDialog {
    
    /// <summary>
    /// Number of feeding slots. setupGear also uses this value as the slot that shows the target
    /// gear itself.
    /// </summary>
    private const int FUSED_COUNT = 6;

    public GameObject FG;
    public UILabel LABEL_LEVEL_MAX;

    public UILabel LABEL_TITLE;

    public UIPanel FILL_CLIPPER;
    
    public List<GameObject> CLICK_TIPS; //Fuse tips.
    public List<UISprite> FRAMES; //Backgrounds of all fused gears.
    public List<UITexture> ICONS; //Icon textures of all fused gears.
    public List<UILabel> LABEL_FUSE_LEVELS; //Fuse level label of the fused gears.
    public List<UILabel> LABEL_ENCHANT_LEVELS; 
    public List<UILabel> LABEL_NAMES; //Names of the fused gears.

    public List<GameObject> ENCHANT_FRAMES;
    public List<UITexture> GEM1;
    public List<UITexture> GEM2;
    public List<UITexture> GEM3;
    public List<UITexture> GEM4;
    
    public UILabel LABEL_COINS_TITLE; //Coins required.
    public UILabel LABEL_COINS;
    public UILabel LABEL_EXP_TITLE; //Exp of the current item.
    public UILabel LABEL_EXP;
    public UILabel LABEL_BUTTON_AUTO; //Fuse automatically.
    public UILabel LABEL_BUTTON_FUSE; //Fuse.
    public UILabel LABEL_EXP_ADDITION; //Add exp.

    public GameObject BUTTON_FUSE; //Fuse button. Displayed after 6 gears are fused.
    
    public UIPanel TUTORIAL_BUTTON_AUTO;
    public UIPanel TUTORIAL_BUTTON_FUSE;

    private SpecialInstance m_inst;
    /// <summary>
    /// A value of -1 means no slot is awaiting a pick; handleEvent then ignores selection results.
    /// resetFused sets it back to -1.
    /// </summary>
    private int m_lastSelectedFused; //The index of fused gear recently selected.
    /// <summary>
    /// Chosen gears keyed by inventory index. The selection dialog receives these as excluded,
    /// together with the target.
    /// </summary>
    private Dictionary<int, SpecialInstance> m_selectedList = new Dictionary<int, SpecialInstance>();
    /// <summary>
    /// Slot number to inventory index, so replacing a slot's gear can drop the old gear from
    /// m_selectedList.
    /// </summary>
    private Dictionary<int, int> m_slotIndexMapping = new Dictionary<int, int>();
    private int m_reqCoins; //The coins required for fusing.
    
    public bool IsWearing {
        get;
        set;
    }

    public int WoreIndex {
        get;
        set;
    }

    public int FairyIndex {
        get;
        set;
    }

    public SpecialInstance Gear {
        set {

            this.m_inst = value;
            IDictionary prop = value.m_data;

            int fuseLevel = 0;
            // A missing or non-positive "fl" counts as fuse level 0.
            if (prop.Contains("fl") && (int)this.m_inst.m_data["fl"] > 0) {
                fuseLevel = (int)this.m_inst.m_data["fl"];
            }

            int maxFuseLevel = (int)GameDataCenter.D["max_fuse_lv"];
            // At or above max_fuse_lv the fusing UI is hidden and only the max-level message
            // shows.
            if (fuseLevel < maxFuseLevel) {
                FG.SetActive(true);

                LABEL_LEVEL_MAX.gameObject.SetActive(false);
                LABEL_COINS.text = string.Empty;
                LABEL_EXP.text = string.Empty;
                foreach (var item in CLICK_TIPS) {
                    item.SetActive(true);
                }
                foreach (var item in LABEL_NAMES) {
                    item.gameObject.SetActive(false);
                }
                setupGear(this.m_inst, FUSED_COUNT);
                resetFused();
                updateExpAndCoins();
            } else {
                FG.SetActive(false);
                LABEL_LEVEL_MAX.gameObject.SetActive(true);
                LABEL_LEVEL_MAX.text = Locale.getString("FUSE_LEVEL_MAX");
            }

            TutorialMgr.getInstance().PANEL_BUTTON_GEAR_FUSE_AUTO = TUTORIAL_BUTTON_AUTO;
            TutorialMgr.getInstance().PANEL_BUTTON_GEAR_FUSE_FUSE = TUTORIAL_BUTTON_FUSE;
        }
    }

    /**
     * Select gears automatically.
     */
    public void onClickAuto() {
        // Every gear except the target is scored. The six lowest scores are chosen, and any
        // earlier selection is discarded.
        List<SpecialInstance> gears = Inventory.getInstance().Gears;
        m_selectedList.Clear();
        m_slotIndexMapping.Clear();

        List<GearScore> list = new List<GearScore>();
        foreach(var item in gears) {
            if(item.m_index == this.m_inst.m_index) {
                continue;
            }
            GearScore score = new GearScore();
            score.m_gear = item;
            score.m_score = this.getScore(item);
            list.Add(score);
        }
                
        // Each pass swaps whenever an earlier score exceeds a later one, leaving the list
        // ascending. For example, scores 5, 2, 8 become 2, 5, 8.
        for(int i = 0; i < list.Count - 1; i++) {
            
            for(int n = i + 1; n < list.Count; n ++) {
                if(list[i].m_score > list[n].m_score) {
                    GearScore temp = list[i];
                    list[i] = list[n];
                    list[n] = temp;
                }
            }
        }

        for(int i = 0; i < list.Count; i ++) {
            this.m_selectedList.Add(list[i].m_gear.m_index, list[i].m_gear);
            if(this.m_selectedList.Count == FUSED_COUNT) {
                break;
            }
        }

        // With fewer than six candidates the slots are emptied, nothing stays selected and the fuse
        // button is hidden.
        if(this.m_selectedList.Count < FUSED_COUNT) {
            resetFused();
            Global.getInstance().alertWithKey("FUSE_FAIL_TIP");
            this.BUTTON_FUSE.SetActive(false);
            return;
        }

        int index = 0;
        // Slots are filled in the dictionary's enumeration order, and each slot is recorded in the
        // mapping.
        foreach(KeyValuePair<int, SpecialInstance> pair in this.m_selectedList) {
            this.setupGear(pair.Value, index);
            this.m_slotIndexMapping.Add(index, pair.Value.m_index);
            index ++;
        }

        BUTTON_FUSE.SetActive(true);

        DialogMgr.getInstance().broadcastEvent("tut_fuse_auto_clicked", null);

        updateExpAddition();
    }

    public void onClickFused1() {
        m_lastSelectedFused = 0;
        openGearSelectionDialog();
    }

    public void onClickFused2() {
        m_lastSelectedFused = 1;
        openGearSelectionDialog();
    }

    public void onClickFused3() {
        m_lastSelectedFused = 2;
        openGearSelectionDialog();
    }
    
    public void onClickFused4() {
        m_lastSelectedFused = 3;
        openGearSelectionDialog();
    }
    
    public void onClickFused5() {
        m_lastSelectedFused = 4;
        openGearSelectionDialog();
    }
    
    public void onClickFused6() {
        m_lastSelectedFused = 5;
        openGearSelectionDialog();
    }

    /**
     * Calculate the score of the specified gear
     * @param inst.
     */
    private int getScore(SpecialInstance inst) {
        // Sums the first "qa" attribute values, truncating each to int, and adds "e0" only when
        // both "en" and "e0" are present. For example, qa 2, v0 12.7, v1 5.2 and e0 3 give 12 + 5
        // + 3 = 20.
        int quality = (int)inst.m_data["qa"];
        IDictionary prop = inst.m_data;
        int score = 0;
        for(int i = 0; i < quality; i ++) {
            int type = (int)inst.m_data["a" + i];
            int value = (int)((double)inst.m_data["v" + i]);
            score += value;

            if(i == 0 && prop.Contains("en") && prop.Contains("e" + i)) {
                int enchant = (int)inst.m_data["e" + i];
                score += enchant;
            }
        }
        return score;
    }

    /// <summary>
    /// Fed gears go out as idx1 to idx6 bag indices, in m_selectedList's enumeration order. The
    /// target is identified as in the enchant dialog, by fairy and worn slot or by bag index.
    /// </summary>
    private void onRequest() {

        WWWForm form = new WWWForm();

        form.AddField("userid", GameDataSerializer.getInstance().UserID);
        form.AddField("is_tut", TutorialMgr.getInstance().isActive() ? 1 : 0);
        int index = 0;
        foreach(KeyValuePair<int, SpecialInstance> pair in this.m_selectedList) {
            form.AddField("idx" + (index + 1), Inventory.getInstance().getIndexInBag(pair.Key));
            index ++;
        }

        form.AddField("is_wearing", IsWearing ? 1 : 0);
        if(IsWearing)
        {
            form.AddField("fairy", FairyIndex);
            form.AddField("wore_idx", WoreIndex);   
        }
        else
        {
            int invIndex = Inventory.getInstance().getIndexInBag(m_inst.m_index);
            form.AddField("idx", invIndex);
        }

        WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_gear_fuse.php", form, delegate(string response)
        {
            // On success the fields are: [1] a level flag, [2] the new experience, [3] the new
            // fuse level and [4] a nonzero value when the fed gears were consumed.
            string[] seg = response.Split('|');
            if(seg[0] == "S") {
                int level = Convert.ToInt32(seg[1]);
                this.m_inst.m_data["exp"] = Convert.ToInt32(seg[2]);
                this.m_inst.m_data["fl"] = Convert.ToInt32(seg[3]);
                bool delete = Convert.ToInt32(seg[4]) != 0;

                // A flag of 1 redraws the target's own slot with its new data and plays the fuse
                // sound.
                if(level == 1) {
                    setupGear(this.m_inst, FUSED_COUNT);
                    AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_GEAR_FUSE, false);
                }

                if(delete) {
                    foreach(KeyValuePair<int, SpecialInstance> pair in this.m_selectedList) {
                        Inventory.getInstance().destroySpecial(pair.Key);
                    }
                }
                // The reset clears m_selectedList, so it must follow the deletion loop that reads
                // it.
                resetFused();

                if(!TutorialMgr.getInstance().isActive())
                {
                    // The deduction uses the price from before the fuse, so it must happen before
                    // updateExpAndCoins recomputes m_reqCoins for the new level.
                    GameDataSerializer.UC(-m_reqCoins);
                }

                updateExpAndCoins();

                if(IsWearing)
                {
                    List<object> param = new List<object>();
                    param.Add("f" + FairyIndex + "g" + WoreIndex);
                    param.Add(m_inst);
                    param.Add(FairyIndex.ToString());
                    DialogMgr.getInstance().broadcastEvent("gear_fuse_wearing_complete", param);
                }

                DialogMgr.getInstance().broadcastEvent("tut_fuse_clicked", null);
                ResidentPrefabs.getInstance().ITEM_OP_EFFECT_FUSE.gameObject.SetActive(true);
                ResidentPrefabs.getInstance().ITEM_OP_EFFECT_FUSE.Play();
                LABEL_EXP_ADDITION.gameObject.SetActive(false);
            } else {

                if(seg[1] == "0") {
                    Global.getInstance().alert("Coins aren't enough");
                }

                Global.getInstance().alert("Sth wrong!");
            }
        }, delegate (string error) {
            Global.getInstance().alert(error);
        });
    }

    /**
     * Fuse the selected gears into the current one.
     */
    public void onClickFuse() {
        // The coin check is skipped during the tutorial. The "fuse_prompt" preference controls the
        // confirmation the same way "enchant_prompt" does for enchanting.
        int coins = GameDataSerializer.L("Coins");
        if(!TutorialMgr.getInstance().isActive() && coins < m_reqCoins) {
            Global.getInstance().openDiamonds2CoinsDialog();
            return;
        }

        if(TutorialMgr.getInstance().isActive()) {
            onRequest();
        } else if(PlayerPrefs.GetInt("fuse_prompt", 1) == 1) {
            Global.getInstance().setConfirmDontShowAgainAction(delegate(bool dontShow) {
                PlayerPrefs.SetInt("fuse_prompt", dontShow? 0 : 1);
            });
            Global.getInstance().confirm(0, m_reqCoins, delegate() {
                onRequest();
            });
        } else {    
            onRequest();
        }
    }

    /// <summary>
    /// Width drawn last, used as the start of the next tween so the bar moves on from where it is.
    /// </summary>
    private float m_curFillWidth;
    private TweenInt m_tweener;
    /// <summary>
    /// Once a tween exists, it sets the clip region's x offset every frame while keeping the
    /// region's size.
    /// </summary>
    void Update() {
        if(m_tweener != null) {
            m_curFillWidth = m_tweener.Value;
            FILL_CLIPPER.baseClipRegion = new Vector4(m_tweener.Value, 0.0f, this.FILL_CLIPPER.baseClipRegion.z, this.FILL_CLIPPER.baseClipRegion.w);
        }
    }

    public override void onOpen(int param, object param2 = null) {
        base.onOpen(param);

        LABEL_TITLE.text = Locale.getString("TITLE_FUSE");
        LABEL_COINS_TITLE.text = Locale.getString("TITLE_COINS_NEEDED") + ":";
        LABEL_EXP_TITLE.text = Locale.getString("TITLE_FUSE_EXP") + ":";
        LABEL_BUTTON_AUTO.text = Locale.getString("TITLE_FUSE_AUTO");
        LABEL_BUTTON_FUSE.text = Locale.getString("FUSE");
        
        this.LABEL_EXP_ADDITION.gameObject.SetActive(false);
    
        // The bar's offset starts at 0 on each open.
        FILL_CLIPPER.baseClipRegion = new Vector4(0.0f, 0.0f, this.FILL_CLIPPER.baseClipRegion.z, this.FILL_CLIPPER.baseClipRegion.w);
    }

    public override void handleEvent(string eventName, object param) {
        switch(eventName) {
            // Result of the selection dialog: param is the picked gear, placed into the slot
            // clicked last. If that slot already held a gear, the old one is removed from the
            // selection and the mapping is updated.
            case "gear_fuse_sel_complete": {
                if(this.m_lastSelectedFused != -1) {

                    SpecialInstance gear = param as SpecialInstance;
                    this.setupGear(gear, m_lastSelectedFused);

                    if(this.m_slotIndexMapping.ContainsKey(m_lastSelectedFused)) {
                        this.m_selectedList.Remove(this.m_slotIndexMapping[m_lastSelectedFused]);
                        this.m_slotIndexMapping[this.m_lastSelectedFused] = gear.m_index;
                    } else {
                        this.m_slotIndexMapping.Add(this.m_lastSelectedFused, gear.m_index);
                    }
                    
                    this.m_selectedList.Add(gear.m_index, gear);
                    
                    this.BUTTON_FUSE.SetActive(this.m_selectedList.Count == FUSED_COUNT);
                    updateExpAddition();
                }
                break;
            }
            default: {
                base.handleEvent(eventName, param);
                break;
            }
        }
    }

    /**
     * Update the exp addition.
     * rarity * levelup_factor * level + sublevel * level
     */
    private void updateExpAddition() {
        // The gain shows only when all six slots are filled. Each gear adds f_a_f × qa × lv + fl ×
        // lv; for example, f_a_f 2, qa 3, lv 10 and fl 1 give 60 + 10 = 70.
        LABEL_EXP_ADDITION.gameObject.SetActive(this.m_selectedList.Count == FUSED_COUNT);
        
        if(LABEL_EXP_ADDITION.gameObject.activeSelf) {
            int addition = 0;
            foreach(KeyValuePair<int, SpecialInstance> pair in this.m_selectedList) {
                
                SpecialInstance inst = pair.Value;
                int lv = (int)inst.m_data["lv"];
                int fl = ((IDictionary)inst.m_data).Contains("fl")? (int)inst.m_data["fl"] : 0;
                int additionValue = (int)GameDataCenter.D["f_a_f"] *
                            (int)inst.m_data["qa"] *
                        lv + fl * lv;
                addition += additionValue;
            }
            LABEL_EXP_ADDITION.text = "Exp +" + addition;
        }
    }

    /**
     * Open the gear selection dialog.
     */
    private void openGearSelectionDialog() {
        // A copy is made so that adding the target to the exclusions does not put it into
        // m_selectedList.
        Dictionary<int, SpecialInstance> excluded = new Dictionary<int, SpecialInstance>(this.m_selectedList);
        excluded.Add(this.m_inst.m_index, this.m_inst);
        DialogMgr.getInstance().pushDialog("GearsSelection", 0, excluded);
    }

    /**
     * Reset the panel.
     */
    private void resetFused() {
        // Shows every slot's tip, hides its name, and empties both maps, so the fuse button stays
        // hidden until six gears are chosen again.
        for(int i = 0; i < CLICK_TIPS.Count; i ++) {
            this.CLICK_TIPS[i].SetActive(true);
            this.LABEL_NAMES[i].gameObject.SetActive(false);
        }
        this.m_selectedList.Clear();
        this.m_slotIndexMapping.Clear();
        this.m_lastSelectedFused = -1;
        this.BUTTON_FUSE.SetActive(false);
    }

    private void updateExpAndCoins() {

        IDictionary prop = this.m_inst.m_data;
        int currentExp = 0;
        int needExp = 0;
        if(prop.Contains("exp")) {
            currentExp = (int)this.m_inst.m_data["exp"];
        }

        // At fuse level 0, the experience needed is f_e_p2 and the price is f_c_p2. Above that,
        // each is fl × fl × qa × p1 + p2. For example, fl 2, qa 4, f_e_p1 25 and f_e_p2 100 need
        // 500 experience.
        if(!prop.Contains("fl") || (int)this.m_inst.m_data["fl"] == 0) {
            needExp = (int)GameDataCenter.D["f_e_p2"];
            m_reqCoins = (int)GameDataCenter.D["f_c_p2"];
        } else {
            int fl = (int)this.m_inst.m_data["fl"];
            int qa = (int)this.m_inst.m_data["qa"];
            needExp = fl * fl * qa * (int)GameDataCenter.D["f_e_p1"] + (int)GameDataCenter.D["f_e_p2"];
            m_reqCoins = fl * fl * qa * (int)GameDataCenter.D["f_c_p1"] + (int)GameDataCenter.D["f_c_p2"];
        }
        LABEL_EXP.text = currentExp.ToString() + "/" + needExp.ToString();
        LABEL_COINS.text = m_reqCoins.ToString();
        // The bar's full width is 300, so 250 of 500 experience gives 150.
        float width = currentExp * 300.0f / needExp;
        m_tweener = new TweenInt((int)m_curFillWidth, (int)width, 1.0f);
    }

    /**
     * Setup the gear for the specified slot.
     */
    private void setupGear(SpecialInstance gear, int slot) {

        LABEL_NAMES[slot].gameObject.SetActive(true);

        PopupDialog_GearCommon.setupGear(this.m_keys, gear.m_data,
            ICONS[slot], FRAMES[slot], ENCHANT_FRAMES[slot], LABEL_FUSE_LEVELS[slot], LABEL_ENCHANT_LEVELS[slot], LABEL_NAMES[slot],
            null, null, null, GEM1[slot], GEM2[slot], GEM3[slot], GEM4[slot]);

        if(slot >= 0 && slot < FUSED_COUNT) {
            CLICK_TIPS[slot].SetActive(false);
        }
    }

    /**
     * Internal class for designating gear score.
     */
    private class GearScore {
        public SpecialInstance m_gear;
        public int m_score;
    }
}
