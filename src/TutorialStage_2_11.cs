/*
 * Click-button tutorial step in the gear scene that targets the attributes button panel and its
 * click event.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using HOTween = Holoville.HOTween.HOTween;

public class TutorialStage_2_11 : TutorialStage_ClickButton {
	public override int ActiveScene 
	{ 
		// The scene is exposed as the enum's integer value.
		get { return (int)Gamemode.GEAR; } 
	}

	protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_ATTRIBS;
    }

    protected override string factoryEvent() {
        return "tut_attribs_clicked";
    }
}
