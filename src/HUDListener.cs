using UnityEngine;

/// <summary>
/// Buttons of the resident alert and confirm dialogs (they close their dialog and run what Global.alert / Global.confirm left)
/// and of the resident energy store's tiers.
/// The back key closes the dialogs.
/// </summary>
public class HUDListener : MonoBehaviour
{
	public enum ConfirmTypeE { NONE, CUSTOMIZE }

	private static HUDListener s_singleton = null;

	// CUSTOMIZE: the confirm runs Global.ConfirmCallbackOK / ConfirmCallbackCancel
	public ConfirmTypeE ConfirmType { get; set; }

	void Awake()
	{
		s_singleton = this;
	}

	public static HUDListener getInstance()
	{
		return s_singleton;
	}

	// Android back key: one dialog closes per press (the main menu handles its own)
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape) && !WWWMgr.getInstance().IsExclusiveNow
			&& Global.getInstance().CurrentScene != Global.SCENE_MAIN_MENU)
			DialogMgr.getInstance().closeAnyDialogWhenClickBackButton();
	}

	public void onClickConfirmOK()
	{
		closeConfirm(Global.getInstance().ConfirmCallbackOK);
	}

	public void onClickConfirmCancel()
	{
		closeConfirm(Global.getInstance().ConfirmCallbackCancel);
	}

	public void onClickAlertOK()
	{
		ResidentPrefabs.getInstance().HUD_ALERT_DIALOG.SetActive(false);
		System.Action after = Global.getInstance().DelegateAfterCloseAlert;
		Global.getInstance().DelegateAfterCloseAlert = null;
		if (after != null)
			after();
	}

	/// <summary>
	/// An energy store tier (1-based) was clicked; the store opens from the challenge screens too.
	/// </summary>
	public void onBuyEnergy(int tier)
	{
		Global.getInstance().EnergyManager.onBuyEnergy(tier);
	}

	// The callbacks are cleared before running, as one may open the next confirm
	void closeConfirm(System.Action callback)
	{
		ResidentPrefabs.getInstance().HUD_CONFIRM_DIALOG.SetActive(false);
		bool customized = ConfirmType == ConfirmTypeE.CUSTOMIZE;
		ConfirmType = ConfirmTypeE.NONE;
		Global.getInstance().ConfirmCallbackOK = null;
		Global.getInstance().ConfirmCallbackCancel = null;
		if (customized && callback != null)
			callback();
	}
}
