/*
 * Dialog step for the challenge-result scene: it clears IsSecondPlay, shows its text, and on
 * release goes back to level select through the loading scene.
 */
using UnityEngine;

public class TutorialStage_1_19 : TutorialStage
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
        TutorialMgr.getInstance().IsSecondPlay = false;
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_19"));
    }

    public override void release()
    {
        base.release();
        switchToScene((int)Scene.scn_level_sel);
    }
}
