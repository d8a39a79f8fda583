/*
 * Click-button tutorial step in the shop scene that targets the start-game button; on init it sets
 * tutorial gear flags on the inventory and the tutorial manager and raises the coin-diamond mask,
 * which release hides again.
 */
using UnityEngine;
using System;
using Holoville.HOTween;
using Random = UnityEngine.Random;

public class TutorialStage_2_8 : TutorialStage_ClickButton {
	public override void init() {
		base.init();
		Inventory.getInstance().TutorialCastGear = true;
		TutorialMgr.getInstance().TopGear = true;
		ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(true);
	}
	
	public override void release() {
		base.release();
		ResidentPrefabs.getInstance().HUD_TUTORIAL_COIN_DIAMOND_MASK.SetActive(false);
    }

	public override int ActiveScene 
	{ 
		get { return (int)Gamemode.SHOP; } 
	}
	protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_START_GAME;
    }
    protected override string factoryEvent() {
        return "tut_start_game_clicked";
    }
}
