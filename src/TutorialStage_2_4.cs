/*
 * Click step that points at the skill-upgrade button and completes on tut_skill_upgrade_clicked.
 * The coin and diamond mask is shown from init and hidden on release.
 */
using UnityEngine;

public class TutorialStage_2_4 : TutorialStage_ClickButton
{
    public override void init()
    {
        base.init();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(true);
    }

    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_SKILL_UPGRADE;
    }

    protected override string factoryEvent()
    {
        return "tut_skill_upgrade_clicked";
    }

    public override void release()
    {
        base.release();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(false);
    }
}
