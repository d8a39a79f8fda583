/*
 * A click checks the gear's hole count and the diamond balance, then asks for confirmation, whose
 * callback onRequest posts the drill request. The form names the gear either by its worn slot
 * (fairy and wore_idx) or by its bag index. On success the returned hole count is written into the
 * gear's "h" entry, the dialog closes, and the completion and tutorial events are broadcast.
 */
using UnityEngine;

/// <summary>
/// Drills one more gem hole into a gear (api_gear_drill: S|holeCount), for D["drill_d"] diamonds.
/// </summary>
public class PopupDialog_GearDrill : PopupDialog_GearCommon
{
	public UILabel LABEL_DIAMONDS;

	public bool IsWearing { get; set; }
	public int WoreIndex { get; set; }
	public int FairyIndex { get; set; }

	public override void onOpen(int param, object param2 = null)
	{
		base.onOpen(param);
		LABEL_DIAMONDS.text = "" + (int)GameDataCenter.D["drill_d"];
	}

	public void onClickDrill()
	{
		int cost = (int)GameDataCenter.D["drill_d"];
		// A gear with four or more holes is left as it is, with no message.
		if (PopupDialog_GearCommon.getGearHoleCount(m_inst.m_data) >= 4) {
			return;
		}
		// A balance below cost opens the payment dialog instead of the confirmation.
		if (GameDataSerializer.L("Diamonds") < cost) {
			Global.getInstance().openPaymentDialog(-1);
			return;
		}
		Global.getInstance().confirm(cost, 0, onRequest);
	}

	private void onRequest()
	{
		WWWForm form = new WWWForm();
		form.AddField("userid", GameDataSerializer.getInstance().UserID);
		form.AddField("is_wearing", IsWearing ? 1 : 0);
		if (IsWearing) {
			form.AddField("fairy", FairyIndex);
			form.AddField("wore_idx", WoreIndex);
		} else {
			form.AddField("idx", Inventory.getInstance().getIndexInBag(m_inst.m_index));
		}
		WWWMgr.getInstance().baseRequest("http://203.0.113.10/ff/api_gear_drill.php", form, (response) => {
			string[] args = response.Split('|');
			// Any first field other than "S" means failure, and the second field is shown as the
			// alert.
			if (args[0] != "S") {
				Global.getInstance().alert(args[1]);
				return;
			}
			GameDataSerializer.UD(-(int)GameDataCenter.D["drill_d"]);
			m_inst.m_data["h"] = System.Convert.ToInt32(args[1]);
			DialogMgr.getInstance().popDialog();
			DialogMgr.getInstance().broadcastEvent(Events.GEAR_DRILL_COMPLETE, m_inst);
			DialogMgr.getInstance().broadcastEvent(Events.TUT_DRILL_CLICKED);
		}, (error) => {
			Global.getInstance().alert(error);
		});
	}
}
