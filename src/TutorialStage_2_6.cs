/*
 * Click-button tutorial step on the attributes back button that shows the character-selection mask
 * while it is active.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Random = UnityEngine.Random;

public class TutorialStage_2_6 : TutorialStage_ClickButton {
	public override void init() {
		base.init ();
		ResidentPrefabs.getInstance().HUD_TUTORIAL_SEL_CHAR_MASK.SetActive(true);
    }

	public override void release() {
		base.release ();
		// Hidden after base.release, mirroring init, which raises the mask after base.init has
		// run.
		ResidentPrefabs.getInstance().HUD_TUTORIAL_SEL_CHAR_MASK.SetActive(false);
    }

    protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_ATTRIBS_BACK;
    }

    protected override string factoryEvent() {
        return "tut_attribs_back_clicked";
    }
}
