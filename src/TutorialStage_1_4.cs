/*
 * Dialog step for the player-select scene that completes when its dialog closes.
 */
using UnityEngine;

public class TutorialStage_1_4 : TutorialStage
{
    public override int ActiveScene
    {
        get
        {
            return (int)Scene.scn_player_sel;
        }
    }

    public override void init()
    {
        base.init();
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_4"));
    }
}
