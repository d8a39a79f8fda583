/*
 * Step that points the tutorial arrow at one panel, raises that panel to FOCUS_PANEL_DEPTH and
 * completes when its event arrives; subclasses choose the panel and the event.
 */
using UnityEngine;

public class TutorialStage_ClickButton : TutorialStage
{
    /// <summary>
    /// Panel depth from before init, which release puts back; init and release must come in pairs.
    /// </summary>
    int m_lastDepth;

    public override void init()
    {
        base.init();
        TutorialMgr.getInstance().TUTORIAL_ARROW.SetActive(true);

        // The arrow moves between 100 and 75 units above the panel, plus m_arrowOffset. Example: a
        // panel at (200, -50, 0) gives from (200, 50, 0) and to (200, 25, 0).
        TutorialMgr.getInstance().TUTORIAL_TWEEN_POSITION.from = factoryPanel().cachedTransform.localPosition + new Vector3(0f, 100f, 0f) + m_arrowOffset;
        TutorialMgr.getInstance().TUTORIAL_TWEEN_POSITION.to = factoryPanel().cachedTransform.localPosition + new Vector3(0f, 75f, 0f) + m_arrowOffset;

        ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT2.SetActive(true);
        m_lastDepth = factoryPanel().depth;
        factoryPanel().depth = TutorialMgr.FOCUS_PANEL_DEPTH;
        TutorialMgr.getInstance().TUTORIAL_ARROW_TIPS.text = Locale.getString("TUT_CLICK");
    }

    /// <summary>
    /// Overrides the base without calling it, so a closing dialog does not complete this step.
    /// </summary>
    public override void handleEvent(string eventName, object param)
    {
        if (eventName == factoryEvent())
        {
            m_isCompleted = true;
        }
    }
    public override void release()
    {
        base.release();
        TutorialMgr.getInstance().TUTORIAL_ARROW.SetActive(false);
        ResidentPrefabs.getInstance().HUD_TUTORIAL_ROOT2.SetActive(false);
        factoryPanel().depth = m_lastDepth;
    }

    virtual protected UIPanel factoryPanel()
    {
        return TutorialMgr.getInstance().PANEL_BUTTON_SEL_CHAR;
    }

    virtual protected string factoryEvent()
    {
        return "tut_char_sel_clicked";
    }
}
