/*
 * Click step that points at the rush button and completes on tut_rush_clicked.
 */
using UnityEngine;

public class TutorialStage_1_15 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_RUSH;
    }

    protected override string factoryEvent()
    {
        return "tut_rush_clicked";
    }
}
