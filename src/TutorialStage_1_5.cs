/*
 * Click step that points at the character-select back button and completes on
 * tut_char_sel_back_clicked. The character-select mask stays visible from init until release.
 */
using UnityEngine;

public class TutorialStage_1_5 : TutorialStage_ClickButton
{
    public override void init()
    {
        base.init();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_SEL_CHAR_MASK.SetActive(true);
    }

    public override void release()
    {
        base.release();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_SEL_CHAR_MASK.SetActive(false);
    }

    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_SEL_CHAR_BACK;
    }

    protected override string factoryEvent()
    {
        return "tut_char_sel_back_clicked";
    }
}
