/*
 * Unity component that tags its game object with an integer Id.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public int Id;
}
