/*
 * Shows a gear item's four gem holes and lets the player drill a hole, inlay a gem or strip all
 * gems, keeping each change in step with the server. Assigning Gear draws the item and puts each
 * hole button into one of three modes, and the modes array then decides whether a click opens the
 * drill dialog or the gem filter. Results come back as broadcast events that handleEvent receives.
 * For a gem, it posts to the server and, on an "S" reply, rewrites the g0–g3 entries of the gear
 * data and redraws. m_slot carries the chosen hole from the click to that reply, and changes to
 * worn gear are passed on through a separate broadcast.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class PopupDialog_GemInlay : PopupDialog_GearCommon
{
	public UILabel LABEL_TITLE;
	public UILabel LABEL_TIPS;
	public UILabel LABEL_RESET;
	
	public List<UISprite>  SPRITE_OP;
	public List<UITexture> TEXTURE_GEAR;
	
	// Tutorials
	public UIPanel TUTORIAL_HOLE1;

    /// <summary>
    /// When true, requests identify the gear by fairy and worn slot instead of bag index, and
    /// successful changes also broadcast gem_inlay_wearing_complete.
    /// </summary>
    public bool IsWearing { set; get; }
    public int WoreIndex { set; get; }
    public int FairyIndex { set; get; } 

	/// <summary>
	/// Current mode of each hole button, indexed 0–3 like SPRITE_OP and TEXTURE_GEAR; only
	/// setButtonMode writes it, and onHandleHole reads it to route clicks.
	/// </summary>
	private ButtonMode[] m_modes = new ButtonMode[4];
	/// <summary>
	/// Hole chosen by the last click, read later by the asynchronous inlay reply to know which gN
	/// key to write.
	/// </summary>
	private int m_slot;
	/// <summary>
	/// Gem picked in the filter dialog; kept in a field because the server callback uses it after
	/// handleEvent has returned.
	/// </summary>
	private SpecialInstance m_newGem;
	
	/// <summary>
	/// Hides the base Gear setter. Holes below the gem count show their gem, the rest up to the
	/// hole count show as open, and the remainder up to four show the drill icon. For example, 3
	/// holes and 1 gem give INLAYED, EMPTY, EMPTY, NO_HOLE.
	/// </summary>
	public new SpecialInstance Gear { 
		set {
			m_inst = value;
			PopupDialog_GearCommon.setupGear(m_keys, m_inst.m_data, ICON_GEAR, ICON_QUALITY_FRAME, ENCHANT_FRAME, FUSE_LEVEL, MAGIC_TIMES, NAME, WEAR_LOC, null, null, GEM1, GEM2, GEM3, GEM4);
			int holeCount = PopupDialog_GearCommon.getGearHoleCount(m_inst.m_data);
			int gemCount = PopupDialog_GearCommon.getGearGemCount(m_inst.m_data);
			for (int i = 0; i < holeCount; i++) {
				if (i < gemCount) {
					setButtonMode(i, ButtonMode.MODE_INLAYED);
				} else {
					setButtonMode(i, ButtonMode.MODE_EMPTY);
				}
			}
			for (int i = holeCount; i < 4; i++) {
				setButtonMode(i, ButtonMode.MODE_NO_HOLE);
			}
			
			// Hands the first hole's panel to the tutorial only while a tutorial is running.
			if (TutorialMgr.getInstance().isActive()) {
				TutorialMgr.getInstance().PANEL_BUTTON_GEM_INLAY_HOLE = TUTORIAL_HOLE1;
			}
		}
	}
	
	/// <summary>
	/// Reads the gem's quality from key s_qa_&lt;id&gt;, derives a type index from the id and reads
	/// the percentage from g_&lt;type+1&gt;_&lt;quality&gt;. For id 17, type is (17 - 14) % 4 = 3,
	/// so the value key is g_4_&lt;quality&gt; and the short text uses GEM_DESC_4. The short form
	/// is the label plus "+N%" or "-N%"; the long form formats SPECIAL_DESC_&lt;id&gt; with the
	/// value.
	/// </summary>
	public static string getGemDesc(int id, bool shortDesc = false, bool isAdding = true) {
		int quality = (int) GameDataCenter.D["s_qa_" + id];
		int type = (id - 14) % 4;
		int val = (int) GameDataCenter.D["g_" + (type + 1) + "_" + quality];
		if (shortDesc) {
			return Locale.getString("GEM_DESC_" + (type + 1)) + (isAdding ? "+" : "-") + val + "%";
		}
		return string.Format(Locale.getString("SPECIAL_DESC_" + id), val);
	}
	
	public override void onOpen (int param, object param2 = null)
	{
		base.onOpen (param, null);
		
		LABEL_TITLE.text = Locale.getString("TITLE_GEM_INLAY");
		LABEL_TIPS.text = Locale.getString("GEM_INLAY_TIPS");
		LABEL_RESET.text = Locale.getString("GEM_INLAY_RESET");
	}
	
	public override void handleEvent (string eventName, object param)
	{
		switch (eventName) {
			case "gear_drill_complete":
				// A drill adds one hole at the end, so the last hole (hole count minus one)
				// becomes an open slot, and the gear is redrawn to show it.
				setButtonMode(PopupDialog_GearCommon.getGearHoleCount(m_inst.m_data) - 1, ButtonMode.MODE_EMPTY);
				PopupDialog_GearCommon.setupGear(m_keys, m_inst.m_data, ICON_GEAR, ICON_QUALITY_FRAME, ENCHANT_FRAME, FUSE_LEVEL, MAGIC_TIMES, NAME, WEAR_LOC, null, null, GEM1, GEM2, GEM3, GEM4);
				break;
			case "gem_inlay_complete":
				// Param is the gem chosen in the filter dialog; the server receives its bag
				// position rather than its inventory index.
				m_newGem = param as SpecialInstance;
                int bagIndex = Inventory.getInstance().getIndexInBag(m_newGem.m_index);
                WWWForm form = new WWWForm();
                form.AddField("userid", GameDataSerializer.getInstance().UserID);
                form.AddField("slot", m_slot);
                form.AddField("gem_idx", bagIndex);
                form.AddField("is_wearing", IsWearing ? 1 : 0);
                // Worn gear is addressed by fairy and worn slot; otherwise the gear's own bag
                // index is sent.
                if (IsWearing) {
                    form.AddField("fairy", FairyIndex);
                    form.AddField("wore_idx", WoreIndex);
                } else {
                    int gearIndex = Inventory.getInstance().getIndexInBag(m_inst.m_index);
                    form.AddField("idx", gearIndex);
                }
                WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_gem_inlay.php", form, (response) => {
                    // Reply is pipe-separated: "S" plus the new gem id on success, otherwise an
                    // error message in the second field.
                    string[] str_args = response.Split(new char[]{'|'});
				    if (str_args[0] == "S") {
                        // If the slot already held a gem, the picked item is rewritten to carry
                        // the old gem's id and stored back, so the two gems swap. Otherwise the
                        // picked gem is used up and destroyed in the inventory.
                        if (((IDictionary)m_inst.m_data).Contains("g" + m_slot)) {
						    int gemId = (int)m_inst.m_data["g" + m_slot];
						    m_newGem.m_data["gid"] = gemId;
						    Inventory.getInstance().setSpecial(m_newGem.m_data, m_newGem.m_index);
						    Inventory.getInstance().setOther(m_newGem.m_data, m_newGem.m_index);
					    } else {
						    Inventory.getInstance().destroySpecial(m_newGem.m_index);
					    }
					    // The server's gem id is stored before setButtonMode, which reads gN to
					    // load the icon.
					    m_inst.m_data["g" + m_slot] = Convert.ToInt32(str_args[1]);
					    setButtonMode(m_slot, ButtonMode.MODE_INLAYED);

                        sendWearingPostEvent();

					    PopupDialog_GearCommon.setupGear(m_keys, m_inst.m_data, ICON_GEAR, ICON_QUALITY_FRAME, ENCHANT_FRAME, FUSE_LEVEL, MAGIC_TIMES, NAME, WEAR_LOC, null, null, GEM1, GEM2, GEM3, GEM4);
					    // Announces the gained bonus using the short description with a plus sign.
					    ScreenMessageMgr.getInstance().showMessage(getGemDesc((int)m_inst.m_data["g" + m_slot], true));
					    AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOOT6, false);
				    } else {
					    Global.getInstance().alert(str_args[1], null, true, 0, 0, false); 
				    }
                }, (error) => {
                    Global.getInstance().alert(error, null, true, 0, 0, false); 
                }, true);
				break;
			default:
				base.handleEvent(eventName, param);
				break;
		}
	}
	
	/// <summary>
	/// Stops before contacting the server when there are no gems, or when returning them all would
	/// overflow the bag. For example, 28 specials plus 3 gems against 30 cells fails.
	/// </summary>
	public void onClickReset() {
		int gemCount = PopupDialog_GearCommon.getGearGemCount(m_inst.m_data);
		if (gemCount < 1) {
			Global.getInstance().alertWithKey("GEM_INLAY_TEARDOWN_NO_GEMS");
			return;
		}
		int specials = Inventory.getInstance().Specials.Count;
        int limit = Inventory.getInstance().CellCount;
		if (specials + gemCount > limit) {
			Global.getInstance().alertWithKey("GEM_INLAY_TEARDOWN_NO_ENOUGH_ROOMS");
			return;
		}
		// The teardown request is sent only after the player confirms.
		Global.getInstance().confirm(0, 0, () => {
            WWWForm form = new WWWForm();
            form.AddField("userid", GameDataSerializer.getInstance().UserID);
            form.AddField("is_wearing", IsWearing ? 1 : 0);
            if (IsWearing) {
                form.AddField("fairy", FairyIndex);
                form.AddField("wore_idx", WoreIndex);
            } else {
                int gearIndex = Inventory.getInstance().getIndexInBag(m_inst.m_index);
                form.AddField("idx", gearIndex);
            }
            WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_gem_teardown.php", form, (response) => {
                string[] str_args = response.Split(new char[]{'|'});
                if (str_args[0] == "S") {
                    IDictionary dataSheet = m_inst.m_data;
                    // Gems are returned from g0 upward, and the loop stops at the first missing
                    // key, so it relies on gems filling holes from the front. Each gem is
                    // announced with a minus sign, recreated as a new item, added to the inventory
                    // and removed from the gear data.
                    for (int i = 0; i < 4; i++) {
                        if (!dataSheet.Contains("g" + i)) {
                            break;
                        }
                        ScreenMessageMgr.getInstance().showMessage(getGemDesc((int)m_inst.m_data["g" + i], true, false));
                        SpecialInstance special = ItemManager.getInstance().factory((int)m_inst.m_data["g" + i]);
                        Inventory.getInstance().addSpecial(special);
                        dataSheet.Remove("g" + i);
                        setButtonMode(i, ButtonMode.MODE_EMPTY);
                    }
                    sendWearingPostEvent();
                    PopupDialog_GearCommon.setupGear(m_keys, m_inst.m_data, ICON_GEAR, ICON_QUALITY_FRAME, ENCHANT_FRAME, FUSE_LEVEL, MAGIC_TIMES, NAME, WEAR_LOC, null, null, GEM1, GEM2, GEM3, GEM4);
                    AudioPlayer.getInstance().playSFX(AudioPlayer.getInstance().SFX_SHOOT2, false);
                } else {
                    Global.getInstance().alert(str_args[1], null, true, 0, 0, false); 
                }
            }, (error) => {
                Global.getInstance().alert(error, null, true, 0, 0, false); 
            }, true);
		});
	}
	
	/// <summary>
	/// Hole buttons map to indices 0–3; only the first also notifies the tutorial.
	/// </summary>
	public void onClickButton1() {
		onHandleHole(0);
		
		// Tutorial events
		DialogMgr.getInstance().broadcastEvent("tut_hole_clicked", null);
	}
	public void onClickButton2() {
		onHandleHole(1);
	}
	public void onClickButton3() {
		onHandleHole(2);
	}
	public void onClickButton4() {
		onHandleHole(3);
	}

    /// <summary>
    /// Only worn gear is reported; the payload is a key f&lt;fairy&gt;g&lt;worn slot&gt; (fairy 2,
    /// slot 1 gives "f2g1"), the gear itself, and the fairy index as a string.
    /// </summary>
    private void sendWearingPostEvent() {
        if (IsWearing) {
            List<object> resultParam = new List<object>();
            resultParam.Add("f" + FairyIndex + "g" + WoreIndex);
            resultParam.Add(m_inst);
            resultParam.Add(FairyIndex.ToString());
            DialogMgr.getInstance().broadcastEvent("gem_inlay_wearing_complete", resultParam);
        }
    }
	
	/// <summary>
	/// m_slot is pulled back to the gem count, which keeps gems packed from g0 upward; with 1 gem,
	/// clicking hole 3 targets slot 1. The mode check still uses the clicked index. A hole that
	/// hasn't been drilled opens the drill dialog and passes on the gear and wearing info; any
	/// other hole opens the gem filter.
	/// </summary>
	private void onHandleHole(int index) {
		m_slot = index;
        int gemCount = PopupDialog_GearCommon.getGearGemCount(m_inst.m_data);
        if (m_slot > gemCount) {
            m_slot = gemCount;
        }
		if (m_modes[index] == ButtonMode.MODE_NO_HOLE) {
			PopupDialog_GearDrill dialog = DialogMgr.getInstance().pushDialog("GearDrill") as PopupDialog_GearDrill;
			dialog.Gear = m_inst;

            dialog.IsWearing = IsWearing;
            dialog.WoreIndex = WoreIndex;
            dialog.FairyIndex = FairyIndex;
		} else {
			DialogMgr.getInstance().pushDialog("GemFilter");
		}
	}
	
	/// <summary>
	/// Switches which of the two widgets is visible for one hole. Inlayed mode reads gN from the
	/// gear data, so that key must already exist, and it retains the icon texture and records its
	/// path in m_keys.
	/// </summary>
	private void setButtonMode(int index, ButtonMode mode) {
		if (mode == ButtonMode.MODE_NO_HOLE) {
			TEXTURE_GEAR[index].gameObject.SetActive(false);
			SPRITE_OP[index].gameObject.SetActive(true);
			
			SPRITE_OP[index].spriteName = "gear_drill";
		} else if (mode == ButtonMode.MODE_EMPTY) {
			TEXTURE_GEAR[index].gameObject.SetActive(false);
			SPRITE_OP[index].gameObject.SetActive(true);
			
			SPRITE_OP[index].spriteName = "gear_gem_open";
		} else {
			int gid = (int) m_inst.m_data["g" + index];
			SPRITE_OP[index].gameObject.SetActive(false);
			TEXTURE_GEAR[index].gameObject.SetActive(true);
			
			string path = "Icons/special/s" + gid;
			TEXTURE_GEAR[index].mainTexture = AssetMgr.getInstance().retainTexture(path);
			m_keys.Add(path);
		}
		m_modes[index] = mode;
	}
	
	private enum ButtonMode {
		MODE_NO_HOLE = 0,
		MODE_EMPTY = 1,
		MODE_INLAYED = 2
	}
}
