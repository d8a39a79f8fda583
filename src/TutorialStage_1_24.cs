/*
 * Dialog step that completes when its dialog closes; on release it also hides the account-binding
 * HUD.
 */
using UnityEngine;

public class TutorialStage_1_24 : TutorialStage
{
    public override void init()
    {
        base.init();
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_24"));
    }

    public override void release()
    {
        base.release();
        ResidentPrefabs.getInstance().HUD_ACCOUNT_BINDING.SetActive(false);
    }
}
