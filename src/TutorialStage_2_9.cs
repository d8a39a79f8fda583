/*
 * Tutorial step in the HUD scene that, once base.init has run, broadcasts a dialog-start event
 * carrying the localized text for suite 2, stage 9.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using HOTween = Holoville.HOTween.HOTween;

public class TutorialStage_2_9 : TutorialStage {
	
	public override int ActiveScene 
	{ 
		get { return (int)Gamemode.HUD; } 
	}

	public override void init() 
	{
		base.init();
		DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_2_STAGE_9"));
	}
}
