using System.Collections.Generic;

/// <summary>
/// One tutorial chapter. Runs its stages in order, each once the current scene is the one it asks
/// for, and broadcasts tut_suite_complete after the last one.
/// </summary>
public class TutorialSuite
{
    int m_index;
    List<TutorialStage> m_stages;
    int m_next;
    TutorialStage m_curStage;

    public TutorialSuite(int index, params TutorialStage[] stages)
    {
        m_index = index;
        m_stages = new List<TutorialStage>(stages);
    }

    /// <summary>
    /// The chapter index, as in the state keys "t0" to "t6".
    /// </summary>
    public int Index
    {
        get
        {
            return m_index;
        }
    }

    /// <summary>
    /// A pending chapter may always start; its stages wait for their scenes.
    /// </summary>
    public bool checkActivation()
    {
        return true;
    }

    public void init()
    {
        m_next = 0;
        m_curStage = null;
    }

    public void update()
    {
        if (m_curStage != null)
        {
            if (!m_curStage.update())
            {
                return;
            }
            m_curStage.release();
            m_curStage = null;
        }
        if (m_next < m_stages.Count)
        {
            int scene = m_stages[m_next].ActiveScene;
            if (scene == -1 || scene == Global.getInstance().CurrentScene)
            {
                m_curStage = m_stages[m_next++];
                m_curStage.init();
            }
        }
        else if (m_next++ == m_stages.Count)
        {
            DialogMgr.getInstance().broadcastEvent(Events.TUT_SUITE_COMPLETE);
        }
    }

    public void release()
    {
        if (m_curStage != null)
        {
            m_curStage.release();
            m_curStage = null;
        }
    }

    /// <summary>
    /// Events that come while a stage waits for its scene are dropped.
    /// </summary>
    public void handleEvent(string eventName)
    {
        if (m_curStage != null)
        {
            m_curStage.handleEvent(eventName, null);
        }
    }
}
