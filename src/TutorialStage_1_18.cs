/*
 * Click step on the start-game button. init sets IsSecondPlay, which TutorialStage_1_19 clears,
 * and release hides the coin and diamond mask that TutorialStage_1_13 shows.
 */
using UnityEngine;

public class TutorialStage_1_18 : TutorialStage_ClickButton
{
    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_START_GAME;
    }

    protected override string factoryEvent()
    {
        return "tut_start_game_clicked";
    }

    public override void init()
    {
        base.init();
        TutorialMgr.getInstance().IsSecondPlay = true;
    }

    public override void release()
    {
        base.release();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(false);
    }
}
