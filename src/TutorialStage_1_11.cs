/*
 * Dialog step for the level-select scene; its localized text is a format string filled with an
 * integer cast from GameDataCenter.D["m_r_t"].
 */
using UnityEngine;

public class TutorialStage_1_11 : TutorialStage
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
        DialogMgr.getInstance().broadcastEvent("tut_dialog_start", string.Format(Locale.getString("TUT_SUITE_1_STAGE_11"), (int)GameDataCenter.D["m_r_t"]));
    }
}
