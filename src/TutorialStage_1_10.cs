/*
 * Click step that points at the go-home button and completes on tut_go_home_clicked.
 */
using UnityEngine;

public class TutorialStage_1_10 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_GO_HOME;
    }
    protected override string factoryEvent()
    {
        return "tut_go_home_clicked";
    }
}
