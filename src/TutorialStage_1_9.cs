/*
 * Dialog step for the challenge-result scene; init clears IsFirstPlay, which TutorialStage_1_8
 * set, before showing the text.
 */
using UnityEngine;

public class TutorialStage_1_9 : TutorialStage
{
    public override int ActiveScene
    {
        get
        {
            return (int)Scene.scn_challenge_result;
        }
    }

    public override void init()
    {
        base.init();
        TutorialMgr.getInstance().IsFirstPlay = false;
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_9"));
    }
}
