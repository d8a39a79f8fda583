/*
 * A list row that shows a gem group by its first gem's gid and by its count. A click builds a new
 * GemData of exactly the required number of gems for the composite dialog. Texture keys loaded for
 * the display are released when the row is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A gem group of the composite list; a click hands its first g_c_a gems to the composite dialog when it holds that many.
/// </summary>
public class GemSelListItem : MonoBehaviour
{
	public UILabel NAME;
	public UISprite FRAME;
	public UITexture ICON;
	public UILabel DESC;
	public UILabel COUNT;

	private PopupDialog_GemCompositeList.GemData m_gems;
	private List<string> m_keys = new List<string>();

	public PopupDialog_GemCompositeList.GemData Gems {
		get { return m_gems; }
		set {
			m_gems = value;
			// The group must hold at least one gem, since the first one sets the display.
			PopupDialog_SpecialOP.setupSpecial(m_keys, (int)value.m_insts[0].m_data["gid"], NAME, FRAME, ICON, DESC);
			COUNT.text = "x" + value.m_insts.Count;
		}
	}

	public bool IAmTheFirst { set { } }

	public void onClick()
	{
		int needed = (int)GameDataCenter.D["g_c_a"];
		if (m_gems.m_insts.Count < needed) {
			Global.getInstance().alert(string.Format(Locale.getString("COMPOSITE_LIST_TIPS"), needed));
			return;
		}
		PopupDialog_GemCompositeList.GemData gems = new PopupDialog_GemCompositeList.GemData(m_gems.m_insts[0]);
		// With g_c_a at 3 and five gems held, the new data holds the first three: the
		// constructor's gem plus GetRange(1, 2).
		gems.m_insts.AddRange(m_gems.m_insts.GetRange(1, needed - 1));
		DialogMgr.getInstance().popDialog();
		DialogMgr.getInstance().broadcastEvent(Events.GEM_COMPOSITION_SEL_COMPLETE, gems);
		DialogMgr.getInstance().broadcastEvent(Events.TUT_GEMS_COMP_GEM_SELECTED);
	}

	void OnDestroy()
	{
		foreach (string key in m_keys) {
			AssetMgr.getInstance().releaseTexture(key);
		}
	}
}
