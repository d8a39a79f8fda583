/*
 * Shows a text label at a world position, and hides it again.
 */
using UnityEngine;

public class ToolTip : MonoBehaviour
{
	public UILabel LABEL;

	public void show(string text, Vector3 pos)
	{
		LABEL.text = text;
		transform.position = pos;
		gameObject.SetActive(true);
	}

	public void close()
	{
		gameObject.SetActive(false);
	}
}
