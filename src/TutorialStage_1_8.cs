/*
 * Challenge-select click step on the start-game button. init sets TutorialMgr.IsFirstPlay, which
 * TutorialStage_1_9 clears, and shows the coin and diamond mask; release hides that mask again.
 */
using UnityEngine;

public class TutorialStage_1_8 : TutorialStage_ClickButton
{
    public override void init()
    {
        base.init();

        TutorialMgr.getInstance().IsFirstPlay = true;

        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(true);
    }

    public override void release()
    {
        base.release();
        ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(false);
    }

    public override int ActiveScene
    {
        get
        {
            return (int)Scene.scn_challenge_select;
        }
    }

    protected override UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_START_GAME;
    }

    protected override string factoryEvent()
    {
        return "tut_start_game_clicked";
    }

}
