/*
 * Dialog step that, on release, moves to the level-select scene unless the game is already there.
 */
using UnityEngine;

public class TutorialStage_2_1 : TutorialStage
{
    public override void init()
    {
        base.init();
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_2_STAGE_1"));
    }

    public override void release()
    {
        base.release();
        switchToScene((int)Scene.scn_level_sel);
    }
}
