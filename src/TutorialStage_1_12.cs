/*
 * Click step that points at the go-to-shop button and completes on tut_goto_shop_clicked.
 */
using UnityEngine;

public class TutorialStage_1_12 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_GOTO_SHOP;
    }
    protected override string factoryEvent()
    {
        return "tut_goto_shop_clicked";
    }
}
