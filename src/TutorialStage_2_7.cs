/*
 * Click-button tutorial step in the gear scene that targets the go-to-shop button panel and its
 * click event.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Random = UnityEngine.Random;

public class TutorialStage_2_7 : TutorialStage_ClickButton {
	public override int ActiveScene 
	{ 
		get { return (int)Gamemode.GEAR; } 
	}
	protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_GOTO_SHOP;
    }

    protected override string factoryEvent() {
        return "tut_goto_shop_clicked";
    }
}
