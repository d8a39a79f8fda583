/*
 * Tutorial step that hands its click-button base the go-home button panel and the event name tied
 * to that click.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using HOTween = Holoville.HOTween.HOTween;

public class TutorialStage_2_10 : TutorialStage_ClickButton {
	protected override UIPanel factoryPanel() {
        return TutorialMgr.getInstance().PANEL_BUTTON_GO_HOME;
    }

    protected override string factoryEvent() {
        return "tut_go_home_clicked";
    }
}
