/*
 * Dialog step for the level-select scene that completes when its dialog closes.
 */
using UnityEngine;

public class TutorialStage_1_6 : TutorialStage
{
    public override int ActiveScene
    {
        get
        {
            return (int)Scene.scn_level_sel;
        }
    }
    public override void init()
    {
        base.init();
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_6"));
    }
}
