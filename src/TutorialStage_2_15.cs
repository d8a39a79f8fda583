/*
 * Tutorial step that opens the localized dialog for suite 2, stage 15.
 */
using UnityEngine;

public class TutorialStage_2_15 : TutorialStage {
	
	public override void init() 
	{
		base.init();
		DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_2_STAGE_15"));
	}
}
