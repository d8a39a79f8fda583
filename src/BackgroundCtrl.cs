/*
 * Accumulates how far the background has scrolled, and exposes that total through a static
 * instance set in Awake.
 */
using UnityEngine;

public class BackgroundCtrl : MonoBehaviour
{
    private static BackgroundCtrl s_singleton;

    private float m_movingDistance;
    public float getMovingDistance() {
        return m_movingDistance;
    }

    void Awake() {
        s_singleton = this;
    }

    public static BackgroundCtrl getInstance() {
        return s_singleton;
    }

    void Start()
    {
        m_movingDistance = 0f;
    }

    void Update()
    {
        // The per-frame distance is base speed times frame time times the challenge and rush
        // factors; it stops adding up once the game is over.
        float _deltaDistance = GameDataCenter.BG_STATISTICS_INIT_SPEED * Time.deltaTime * SceneEngine_Play.getInstance().ChallengeBGSpeedFactor * SceneEngine_Play.getInstance().RushFactor;

        if (SceneEngine_Play.getInstance().PlayState != SceneEngine_Play.State.GAMEOVER)
        {
            m_movingDistance += _deltaDistance;
        }
    }
}
