/*
 * Dialog step for challenge select that also shows the coin and diamond mask; this class never
 * hides it, and TutorialStage_1_18's release does.
 */
using UnityEngine;

public class TutorialStage_1_13 : TutorialStage
{
    public override int ActiveScene
    {
        get
        {
            return (int)Scene.scn_challenge_select;
        }
    }
    public override void init()
    {
        base.init();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(true);
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_1_STAGE_13"));
    }
}
