using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A row of up to four gems in the gem filter; a click (on a cell named "0".."3") hands the gem to the inlay dialog.
/// </summary>
public class GemRowListItem : MonoBehaviour
{
	public List<GameObject> CELLS;
	public List<UISprite> FRAMES;
	public List<UITexture> ICONS;

	private SpecialInstance[] m_gems = new SpecialInstance[4];
	private List<string> m_keys = new List<string>();

	public void setItems(int row, SpecialInstance gem1, SpecialInstance gem2 = null, SpecialInstance gem3 = null, SpecialInstance gem4 = null)
	{
		m_gems = new SpecialInstance[] {gem1, gem2, gem3, gem4};
		for (int i = 0; i < 4; ++i) {
			CELLS[i].SetActive(m_gems[i] != null);
			if (m_gems[i] != null) {
				PopupDialog_SpecialOP.setupSpecial(m_keys, (int)m_gems[i].m_data["gid"], null, FRAMES[i], ICONS[i]);
			}
		}
	}

	public void onClickItem(GameObject go)
	{
		SpecialInstance gem = m_gems[System.Convert.ToInt32(go.name)];
		if (gem == null) {
			return;
		}
		DialogMgr.getInstance().popDialog();
		DialogMgr.getInstance().broadcastEvent(Events.GEM_INLAY_COMPLETE, gem);
		DialogMgr.getInstance().broadcastEvent(Events.TUT_GEM_CLICKED);
	}

	void OnDestroy()
	{
		foreach (string key in m_keys) {
			AssetMgr.getInstance().releaseTexture(key);
		}
	}
}
