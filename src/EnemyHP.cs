using UnityEngine;

/// <summary>
/// HP bar shown over a damaged enemy: ANCHOR is the bar, scaled on x to the HP left.
/// </summary>
public class EnemyHP : MonoBehaviour
{
	public Transform ANCHOR;

	public void setHP(float hp, float maxHP)
	{
		Vector3 s = ANCHOR.localScale;
		s.x = Mathf.Clamp(hp / maxHP, 0f, 1f);
		ANCHOR.localScale = s;
	}
}
