/*
 * Base for one tutorial step: init clears the completion flag, update reports it, and handleEvent
 * sets it when tut_dialog_end arrives. ActiveScene is -1 unless a subclass returns a scene number.
 * switchToScene lets a step move to another scene through the loading scene.
 */
using UnityEngine;

public class TutorialStage
{
    protected bool m_isCompleted;
    protected Vector3 m_arrowOffset = Vector3.zero;

    public virtual int ActiveScene
    {
        get
        {
            return -1;
        }
    }

    public virtual void init()
    {
        m_isCompleted = false;
    }
    public virtual bool update()
    {
        return m_isCompleted;
    }
    public virtual void release()
    {
    }
    public virtual void handleEvent(string eventName, object param)
    {
        if (eventName == "tut_dialog_end")
        {
            m_isCompleted = true;
        }
    }

    /// <summary>
    /// Does nothing when already in the target scene; otherwise it records the current scene engine
    /// and the target, then adds the loading scene additively.
    /// </summary>
    protected void switchToScene(int scene)
    {
        if (scene == Global.getInstance().CurrentScene)
        {
            return;
        }
        Global.getInstance().setLoadingContext(getCurrentSceneEngine(), scene, false, 1.0f);
        Application.LoadLevelAdditive((int)Scene.scn_loading);
    }

    /// <summary>
    /// Only four scenes map to an engine; any other scene gives null.
    /// </summary>
    private SceneEngine getCurrentSceneEngine()
    {
        int scene = Global.getInstance().CurrentScene;
        if (scene == (int)Scene.scn_level_sel)
        {
            return SceneEngine_LevelSelection.getInstance();
        }
        else if (scene == (int)Scene.scn_challenge_select)
        {
            return SceneEngine_ChallengeSelection.getInstance();
        }
        else if (scene == (int)Scene.scn_challenge_result)
        {
            return SceneEngine_ChallengeResult.getInstance();
        }
        else if (scene == (int)Scene.scn_player_sel)
        {
            return SceneEngine_PlayerSelection.getInstance();
        }
        return null;
    }
}
