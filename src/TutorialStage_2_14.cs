/*
 * Click-button tutorial step on the gear-to-equip button that lifts the arrow above the button and
 * covers the screen with a full mask while active.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using HOTween = Holoville.HOTween.HOTween;

public class TutorialStage_2_14 : TutorialStage_ClickButton {
	public override void init() {
		// Must be set before base.init, which places the arrow; 140 units raises it
		// above the button.
		m_arrowOffset = new Vector3(0, 140f, 0);
		base.init();
		ResidentPrefabs.getInstance().HUD_TUTORIAL_FULL_MASK.SetActive(true);
	}

	public override void release() {
		base.release();
		ResidentPrefabs.getInstance().HUD_TUTORIAL_FULL_MASK.SetActive(false);
		// Also clears the coin-diamond mask raised earlier by TutorialStage_2_12.
		ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(false);
	}

    protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_GEAR_TO_EQUIP;
    }

    protected override string factoryEvent() {
        return "tut_gear_sel_clicked";
    }
}
