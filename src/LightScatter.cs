/*
 * launch activates the objects of both assigned particle systems before playing them, because an
 * inactive object cannot play.
 */
using UnityEngine;

public class LightScatter : MonoBehaviour
{
    public ParticleSystem PS1;
    public ParticleSystem PS2;

    public void launch()
    {
        PS1.gameObject.SetActive(true);
        PS2.gameObject.SetActive(true);
        PS1.Play();
        PS2.Play();
    }
}
