/*
 * Plays a pop-and-fade score label. init snaps the scale to 4 and tweens it down to 1.5 over half
 * a second. A second half-second tween then drives m_alpha from 1 to 0, and when it ends the
 * object returns to the BonusEntity pool. Update copies m_alpha into the material's _TintColor
 * alpha every frame, which is what makes the fade visible.
 */
using UnityEngine;

public class ScoreAddition : Actor
{
	/// <summary>
	/// Public and tweened by its name "m_alpha", so renaming it stops the fade tween from finding
	/// it.
	/// </summary>
	public float m_alpha;

	private Holoville.HOTween.Tweener m_tweener = null;

	public override void init()
	{
		transform.localScale = new Vector3(4f, 4f, 1f);

		Holoville.HOTween.TweenParms param = new Holoville.HOTween.TweenParms();
		param.Prop("localScale", new Vector3(1.5f, 1.5f, 1f))
			 .OnStepComplete(scaleComplete);
		m_tweener = Holoville.HOTween.HOTween.To(transform, .5f, param);

		m_alpha = 1f;
	}

	void Update()
	{
		// 更新至 Shader
		Color color = gameObject.GetComponent<Renderer>().material.GetColor("_TintColor");
		color.a = m_alpha;
		gameObject.GetComponent<Renderer>().material.SetColor("_TintColor", color);
	}

	private void scaleComplete()
	{
		// Kills the finished scale tween before the fade tween starts in the same field.
		Holoville.HOTween.HOTween.Kill(m_tweener);

		// 淡出
		Holoville.HOTween.TweenParms param = new Holoville.HOTween.TweenParms();
		param.Prop("m_alpha", 0f)
			 .OnStepComplete(fadeComplete);
		m_tweener = Holoville.HOTween.HOTween.To(this, .5f, param);
	}

	private void fadeComplete()
	{
		Holoville.HOTween.HOTween.Kill(m_tweener);

		// 送回Pool
		despawn("BonusEntity", transform);
	}
}
