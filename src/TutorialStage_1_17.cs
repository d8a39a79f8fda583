/*
 * Shows this step's localized text in the tutorial dialog and completes when the dialog closes.
 */
using UnityEngine;

public class TutorialStage_1_17 : TutorialStage
{
    public override void init()
    {
        base.init();
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_17"));
    }
}
