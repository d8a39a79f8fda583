/*
 * Tutorial step that opens the first localized dialog of suite 3 and, when released, switches to
 * the gear scene.
 */
using UnityEngine;

public class TutorialStage_3_1 : TutorialStage {

	public override void init() 
	{
		base.init();
		DialogMgr.getInstance().broadcastEvent("tut_dialog_start", Locale.getString("TUT_SUITE_3_STAGE_1"));
	}
	
	public override void release() 
	{
		base.release();
		switchToScene((int)Gamemode.GEAR);
	}
}
