/*
 * Tutorial step in the attribute scene that asks for a gears-button click and raises the
 * coin-diamond mask.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using HOTween = Holoville.HOTween.HOTween;

public class TutorialStage_2_12 : TutorialStage_ClickButton {
	public override int ActiveScene 
	{ 
		get { return (int)Gamemode.ATTRIB; } 
	}
	public override void init() 
	{
		base.init();
		// Left on here; TutorialStage_2_14.release is what switches it off again.
		ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(true);
	}
	protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_GEARS;
    }

    protected override string factoryEvent() {
        return "tut_gears_clicked";
    }
}
