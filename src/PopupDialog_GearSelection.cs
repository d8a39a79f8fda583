/*
 * Builds a scrollable list of the player's gears when the dialog opens and hides any gear whose
 * m_index is a key of the dictionary passed as param2. Each row receives its gear, its row
 * position and the opening param as its event index. While the tutorial's TopGear flag is set, the
 * gear with gid 2 is first moved to the front of the list that Inventory returns.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDialog_GearSelection : PopupDialog
{
	public UILabel LABEL_TITLE;
	public UIGrid SCROLL_VIEW;
	public Transform GEAR_LIST_ITEM;

	private List<GameObject> m_items;

	public PopupDialog_GearSelection()
	{
	}

	void Awake()
	{
        LABEL_TITLE.text = Locale.getString("FUSE_GEAR_SELECTION");
	}

	public override void onOpen(int param, object param2 = null)
	{
        base.onOpen(param);

		// scroll view init
		SCROLL_VIEW.cellHeight = 120;

		List<SpecialInstance> gears = Inventory.getInstance().Gears;
		// tutorial must be the top one in the scroll-view
		if (TutorialMgr.getInstance().isActive() && TutorialMgr.getInstance().TopGear) {
			TutorialMgr.getInstance().TopGear = false;
			for (int i = 0; i < gears.Count; i++) {
				if ((int)gears[i].m_data["gid"] == 2) {
					// A gid 2 gear already in slot 0 needs no swap. Otherwise it trades places
					// with the first gear, so for [A, B, X] with X having gid 2 the order becomes
					// [X, B, A].
					if (i == 0) {
						break;
					}
					SpecialInstance inst = gears[i];
					gears[i] = gears[0];
					gears[0] = inst;
					break;
				}
			}
		}

		// A null or non-dictionary param2 leaves this null, and then every gear is listed.
		Dictionary<int, SpecialInstance> currentlyWearingGears = param2 as Dictionary<int, SpecialInstance>;
        int row = 0;
		for (int i = 0; i < gears.Count; ++i) {
			if (currentlyWearingGears != null && currentlyWearingGears.ContainsKey(gears[i].m_index)) {
				continue;
			}

			GameObject obj = NGUITools.AddChild(SCROLL_VIEW.gameObject, GEAR_LIST_ITEM.gameObject);
			GearSelectionListItem item = obj.GetComponent<GearSelectionListItem>();
			item.setup(gears[i], row);
            // row counts only the rows actually added, so skipped gears leave no gaps. For four
            // gears with the second one worn, the rows are 0, 1 and 2.
            row++;
			item.EventIndex = param;
		}
		SCROLL_VIEW.Reposition();
        SCROLL_VIEW.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	void removeAllListItems()
	{
		foreach(GameObject obj in m_items) {
			NGUITools.Destroy(obj);
		}
		m_items.Clear();
	}
}
