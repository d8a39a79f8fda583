/*
 * Meteorite enemy with nothing beyond what it inherits from Enemy.
 */
using UnityEngine;

public class Enemy_MeteoriteL : Enemy
{
}
