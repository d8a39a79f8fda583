/*
 * Click step that points at the account button and completes on tut_account_clicked.
 */
using UnityEngine;

public class TutorialStage_1_21 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_ACCOUNT;
    }

    protected override string factoryEvent()
    {
        return "tut_account_clicked";
    }
}
