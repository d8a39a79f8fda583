using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the dialogs DialogMgr pushes. m_keys holds the textures the dialog retained; they are released when it closes.
/// </summary>
public class PopupDialog : MonoBehaviour
{
	protected List<string> m_keys = new List<string>();

	public virtual void onOpen(int param, object param2 = null)
	{
	}

	public virtual void onClose()
	{
		foreach (string key in m_keys) {
			AssetMgr.getInstance().releaseTexture(key);
		}
		m_keys.Clear();
	}

	public virtual void handleEvent(string eventName, object param)
	{
	}

	public void onClickClose()
	{
		DialogMgr.getInstance().popDialog();
	}
}
