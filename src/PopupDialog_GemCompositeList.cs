/*
 * Lists the player's gems grouped by gid, one row per gem kind, so that a set can be picked for
 * composition. Kinds whose quality is 5 or more are left out. Rows are destroyed and rebuilt on
 * every open. In the tutorial, the first row is flagged, and once per SetGemComposition flag a
 * copy of the list is passed to the inventory to prepare.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDialog_GemCompositeList : PopupDialog
{
	/// <summary>
	/// Holds every instance of one gid. It starts with the first instance found, and later
	/// instances are appended.
	/// </summary>
	public class GemData
	{
		public List<SpecialInstance> m_insts;
		public GemData(SpecialInstance inst)
		{
			m_insts = new List<SpecialInstance>();
			m_insts.Add(inst);
		}
	}

	public UILabel LABEL_TITLE;
	public UIGrid SCROLLVIEW;
	public GemSelListItem LIST_ITEM;
	public UILabel LABEL_TIPS;
	
	private List<GameObject> m_items = new List<GameObject>();

	public void onClickItem(GameObject go)
	{
	}

	public override void onOpen(int param, object param2 = null)
	{
        base.onOpen(param);

		LABEL_TITLE.text = Locale.getString("TITLE_GEM_COMPOSITE_SEL");
		LABEL_TIPS.text = string.Format(Locale.getString("COMPOSITE_LIST_TIPS"), (int)GameDataCenter.D["g_c_a"]);

		// SETUP SCROLLVIEW
		SCROLLVIEW.cellHeight = 90;

		// clear the old
		foreach(var obj in m_items) {
			NGUITools.Destroy(obj);
		}
		m_items.Clear();

		List<SpecialInstance> gems = Inventory.getInstance().Others;

        if (TutorialMgr.getInstance().SetGemComposition) {
            TutorialMgr.getInstance().SetGemComposition = false;
            // The prepared copy replaces gems for this listing only.
            List<SpecialInstance> tutorialNeededList = new List<SpecialInstance>(gems);
            Inventory.getInstance().tutorialGetReadyForGemComposition(tutorialNeededList);
            gems = tutorialNeededList;
        }

		Dictionary<int, GemData> map = new Dictionary<int, GemData>();
		for (int i = 0; i < gems.Count; ++i) {
			int gid = (int)gems[i].m_data["gid"];
			int qa = (int)GameDataCenter.D["s_qa_" + gid];
			// Quality comes from s_qa_<gid>; 5 or higher is excluded before the gem check.
			if (qa >= 5) { // NOT acceptable
				continue;
			}
			if (ItemManager.getInstance().isGem(gid)) {
				if (map.ContainsKey(gid)) {
					map[gid].m_insts.Add(gems[i]);
				} else {
                    map.Add(gid, new GemData(gems[i]));
				}
			}			
		}

        bool tutorialHighlight = false;
        // Dictionary order decides which row comes first. In the tutorial, only that row gets
        // IAmTheFirst set to true.
        foreach (KeyValuePair<int, GemData> kvp in map) {
            GameObject obj = NGUITools.AddChild(SCROLLVIEW.gameObject, LIST_ITEM.gameObject);
			GemSelListItem item = obj.GetComponent<GemSelListItem>();
            item.Gems = kvp.Value;
            if (TutorialMgr.getInstance().isActive()) {
                item.IAmTheFirst = !tutorialHighlight;
                tutorialHighlight = true;
            }
			m_items.Add(obj);
		}
		SCROLLVIEW.Reposition();
        SCROLLVIEW.gameObject.GetComponent<UIScrollView>().ResetPosition();
	}
}
