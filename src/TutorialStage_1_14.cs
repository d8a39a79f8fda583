/*
 * Click step that points at the buy button and completes on tut_buy_consumable_clicked.
 */
using UnityEngine;

public class TutorialStage_1_14 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_BUY;
    }

    protected override string factoryEvent()
    {
        return "tut_buy_consumable_clicked";
    }
}
