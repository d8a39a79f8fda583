/*
 * A list row that draws its gear through PopupDialog_GearCommon, collecting the texture keys it
 * loads in m_keys and releasing them in OnDestroy. A click pops the list dialog, then broadcasts
 * the gear with the completion event that EventIndex selects, plus a tutorial event while the
 * tutorial is active.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of the gear selection list; a click hands its gear on (EventIndex 0: the fuse dialog, 1: the attributes screen's gear slot) and closes the list.
/// </summary>
public class GearSelectionListItem : MonoBehaviour
{
	public UITexture ICON;
	public UISprite FRAME;
	public GameObject ENCHANT_FRAME;
	public UILabel FUSE_LEVEL;
	public UILabel MAGIC_TIMES;
	public UILabel NAME;
	public UILabel LEVEL;
	public UILabel SCORE;
	public UITexture GEM1;
	public UITexture GEM2;
	public UITexture GEM3;
	public UITexture GEM4;
	public UIPanel TUTORIAL_PANEL;

	public int EventIndex { get; set; }

	private SpecialInstance m_gear;
	private List<string> m_keys = new List<string>();

	public void setup(SpecialInstance gear, int row)
	{
		m_gear = gear;
		PopupDialog_GearCommon.setupGear(m_keys, gear.m_data, ICON, FRAME, ENCHANT_FRAME, FUSE_LEVEL, MAGIC_TIMES, NAME, null, LEVEL, null, GEM1, GEM2, GEM3, GEM4);
		PopupDialog_GearCommon.updateAttributes(gear.m_data, SCORE, null);
		// Only the first row hands its panel to the tutorial, and only while the tutorial is
		// active.
		if (row == 0 && TutorialMgr.getInstance().isActive()) {
			TutorialMgr.getInstance().PANEL_BUTTON_GEAR_TO_EQUIP = TUTORIAL_PANEL;
		}
	}

	public void onClick()
	{
		DialogMgr.getInstance().popDialog();
		// Any EventIndex other than 0 sends GEAR_SELECT_TO_EQUIP_COMPLETE.
		DialogMgr.getInstance().broadcastEvent(EventIndex == 0 ? Events.GEAR_FUSE_SELECTION_COMPLETE : Events.GEAR_SELECT_TO_EQUIP_COMPLETE, m_gear);
		if (TutorialMgr.getInstance().isActive()) {
			DialogMgr.getInstance().broadcastEvent(Events.TUT_GEAR_SEL_CLICKED);
		}
	}

	void OnDestroy()
	{
		foreach (string key in m_keys) {
			AssetMgr.getInstance().releaseTexture(key);
		}
	}
}
