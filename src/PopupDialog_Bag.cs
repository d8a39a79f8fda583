/*
 * On opening, it posts the user's id. On success it hands the response to Inventory.deserializeBag
 * and rebuilds the rows; on failure it shows the error as an alert. reload also runs on
 * BAG_RELOAD, destroying the old rows before building new ones.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The bag: fetches it (api_bag) and shows it in rows of four cells, the last row ending with the cell to buy.
/// </summary>
public class PopupDialog_Bag : PopupDialog
{
	public UIGrid SCROLLVIEW;
	public BagRowListItem LIST_ITEM;

	private List<GameObject> m_items = new List<GameObject>();

	public override void onOpen(int param, object param2 = null)
	{
		base.onOpen(param);
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_bag.php", form, (response) => {
			Inventory.getInstance().deserializeBag(response);
			reload();
		}, (error) => {
			Global.getInstance().alert(error);
		});
	}

	public override void handleEvent(string eventName, object param)
	{
		if (eventName == Events.BAG_RELOAD) {
			reload();
		}
		base.handleEvent(eventName, param);
	}

	private void reload()
	{
		foreach (GameObject obj in m_items) {
			NGUITools.Destroy(obj);
		}
		m_items.Clear();
		List<SpecialInstance> items = Inventory.getInstance().Specials;
		// There are CellCount / 4 + 1 rows: 8 cells give 3 rows with the third empty, and 10 cells
		// also give 3 rows.
		int rows = Inventory.getInstance().CellCount / 4 + 1;
		for (int row = 0; row < rows; ++row) {
			GameObject obj = NGUITools.AddChild(SCROLLVIEW.gameObject, LIST_ITEM.gameObject);
			SpecialInstance[] cells = new SpecialInstance[4];
			for (int i = 0; i < 4; ++i) {
				// Cells past the end of the item list are passed as null.
				cells[i] = row * 4 + i < items.Count ? items[row * 4 + i] : null;
			}
			obj.GetComponent<BagRowListItem>().setItems(row, cells[0], cells[1], cells[2], cells[3]);
			m_items.Add(obj);
		}
		SCROLLVIEW.Reposition();
		SCROLLVIEW.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
}
