/*
 * Click step for the level-select scene that points at the attributes button and completes on
 * tut_attribs_clicked.
 */
using UnityEngine;

public class TutorialStage_2_2 : TutorialStage_ClickButton
{
    public override int ActiveScene
    {
        get
        {
            return (int)Scene.scn_level_sel;
        }
    }
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_ATTRIBS;
    }

    protected override string factoryEvent()
    {
        return "tut_attribs_clicked";
    }
}
