/*
 * A player variant whose locate uses both clamped coordinates and local z 100, instead of the base
 * class's fixed y.
 */
using UnityEngine;

public class PlayerDesign : Player
{
	protected override void locate(float x, float y)
	{
		transform.localPosition = new Vector3(x, y, 100f);
	}
}
