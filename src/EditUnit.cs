/*
 * An Enemy subclass that carries a sprite name, which defaults to patrol1.
 */
using UnityEngine;

public class EditUnit : Enemy
{   
    public string SpriteName = "patrol1";
}
