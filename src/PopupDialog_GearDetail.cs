using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A gear's look and attributes, with the buttons that open its wash, fuse, enchant and gem inlay dialogs.
/// </summary>
public class PopupDialog_GearDetail : PopupDialog_GearCommon
{
	public List<UILabel> LABEL_ATTRIBUTES;

	public bool IsWearing { get; set; }

	public new SpecialInstance Gear {
		get { return m_inst; }
		set {
			m_inst = value;
			refresh();
		}
	}

	// Every event may follow a change of the gear (wash, fuse, enchant, gems), so each one redraws it.
	public override void handleEvent(string eventName, object param)
	{
		if (m_inst != null) {
			refresh();
		}
		base.handleEvent(eventName, param);
	}

	public void onClickWash()
	{
		PopupDialog_GearWash dialog = DialogMgr.getInstance().pushDialog("GearWash") as PopupDialog_GearWash;
		dialog.IsWearing = IsWearing;
		dialog.Gear = m_inst;
		DialogMgr.getInstance().broadcastEvent(Events.TUT_WASH_BUTTON_CLICKED);
	}

	public void onClickFuse()
	{
		PopupDialog_GearFuse dialog = DialogMgr.getInstance().pushDialog("GearFuse") as PopupDialog_GearFuse;
		dialog.IsWearing = IsWearing;
		dialog.Gear = m_inst;
		DialogMgr.getInstance().broadcastEvent(Events.TUT_FUSE_BUTTON_CLICKED);
	}

	public void onClickEnchant()
	{
		PopupDialog_GearEnchant dialog = DialogMgr.getInstance().pushDialog("GearEnchant") as PopupDialog_GearEnchant;
		dialog.IsWearing = IsWearing;
		dialog.Gear = m_inst;
		DialogMgr.getInstance().broadcastEvent(Events.TUT_ENCHANT_BUTTON_CLICKED);
	}

	public void onClickGems()
	{
		PopupDialog_GemInlay dialog = DialogMgr.getInstance().pushDialog("GemInlay") as PopupDialog_GemInlay;
		dialog.IsWearing = IsWearing;
		dialog.Gear = m_inst;
		DialogMgr.getInstance().broadcastEvent(Events.TUT_GEMS_BUTTON_CLICKED);
	}

	private void refresh()
	{
		updateBaseData(m_inst.m_data, false, IsWearing);
		updateAttributes(m_inst.m_data, SCORE, LABEL_ATTRIBUTES);
	}
}
