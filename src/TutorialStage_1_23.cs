/*
 * Highlights the nickname panel, but completes on tut_nickname_updated, so the step ends only when
 * the nickname is updated, not on a click.
 */
using UnityEngine;

public class TutorialStage_1_23 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_NICKNAME_SET;
    }

    protected override string factoryEvent()
    {
        return "tut_nickname_updated";
    }
}
