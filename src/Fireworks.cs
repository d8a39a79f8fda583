/*
 * Emits one firework particle at random intervals of one to three seconds. The cooldown starts at
 * zero, so the first particle appears on the first frame.
 */
using UnityEngine;

public class Fireworks : MonoBehaviour
{
    private ParticleSystem m_ps;

    private float m_fireworksCD;

    void Start()
    {
        m_ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        m_fireworksCD -= Time.deltaTime;
        if(m_fireworksCD <= 0)
        {
            m_fireworksCD = Random.Range(1f, 3f);
            m_ps.Emit(1);
        }
    }
}
