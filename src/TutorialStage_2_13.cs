/*
 * Click-button tutorial step targeting the first gear button panel and its click event.
 */
using UnityEngine;

public class TutorialStage_2_13 : TutorialStage_ClickButton {
    protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_GEAR1;
    }

    protected override string factoryEvent() {
        return "tut_gear1_clicked";
    }
}
