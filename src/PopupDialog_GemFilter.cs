/*
 * Shows every gem in the inventory as a grid of rows with CELLS_PER_ROW cells each, rebuilding the
 * rows on every open. Items that are not gems are filtered out first. Each row is handed up to
 * four instances, with null filling any empty cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDialog_GemFilter : PopupDialog
{
	public const int CELLS_PER_ROW = 4;

	public UILabel LABEL_TITLE;
	public UIGrid SCROLLVIEW;
	public UILabel LABEL_TIPS;

	public GemRowListItem LIST_ITEM;
	
	private List<GameObject> m_items = new List<GameObject>();

	public override void onOpen(int param, object param2 = null)
	{
        base.onOpen(param);

		LABEL_TITLE.text = Locale.getString("TITLE_GEM_FILTER");
		LABEL_TIPS.text = Locale.getString("GEM_FILTER_TIPS");

		// SETUP SCROLLVIEW
		SCROLLVIEW.cellHeight = 90;

		// clear the old
		foreach(var obj in m_items) {
			NGUITools.Destroy(obj);
		}
		m_items.Clear();

		List<SpecialInstance> gems = Inventory.getInstance().Others;
		List<SpecialInstance> filteredList = new List<SpecialInstance>();
		foreach (var inst in gems) {
			int gid = (int)inst.m_data["gid"];
			if (ItemManager.getInstance().isGem(gid)) {
				// gem found
				filteredList.Add(inst);
			}
		}

		// For example, 10 gems give 2 full rows and a remainder of 2, so a third row holds the
		// last two gems.
		int rows = filteredList.Count / CELLS_PER_ROW;
		int remains = filteredList.Count % CELLS_PER_ROW;
		for (int i = 0; i < rows; ++i) {
			addRow(i, filteredList);
		}
		if (remains > 0) {
			addRow(rows, filteredList);
			++rows;
		}

		SCROLLVIEW.Reposition();
        SCROLLVIEW.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}

	private void addRow(int row, List<SpecialInstance> gems)
	{
		GameObject obj = NGUITools.AddChild(SCROLLVIEW.gameObject, LIST_ITEM.gameObject);
		m_items.Add(obj);

		GemRowListItem item = obj.GetComponent<GemRowListItem>();
		// Row r starts at r * 4. Its first cell always exists, because a row is added only when at
		// least one gem remains. Cells beyond the end of the list are null.
		int first = row * CELLS_PER_ROW;
		item.setItems(row,
		              gems[first],
					  first + 1 < gems.Count? gems[first + 1] : null,
					  first + 2 < gems.Count? gems[first + 2] : null,
					  first + 3 < gems.Count? gems[first + 3] : null);
	}
}
