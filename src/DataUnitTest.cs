/*
 * A MonoBehaviour whose OnEnable hook is empty, so enabling it has no effect.
 */
using UnityEngine;

public class DataUnitTest : MonoBehaviour
{   
    void OnEnable()
    {
    }
}
