// Stands in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float m_factor;
	Action m_onFinished;

	public void SetOnFinished(Action del) { m_onFinished = del; }

	public void ResetToBeginning()
	{
		m_factor = 0f;
		Sample(m_factor);
	}

	public void Play() { enabled = true; }

	protected abstract void Sample(float f);

	protected void Update()
	{
		// Progress is linear only; NGUI's UITweener also applies its animationCurve, delay and
		// Loop or PingPong styles.
		m_factor += duration > 0f ? RealTime.deltaTime / duration : 1f;
		if (m_factor > 1f) {
			m_factor = 1f;
			Sample(m_factor);
			enabled = false;
			if (m_onFinished != null) m_onFinished();
		} else {
			Sample(m_factor);
		}
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Sample(float f)
	{
		UIRect r = GetComponent<UIRect>();
		if (r != null) r.alpha = from + (to - from) * f;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) { transform.localPosition = from + (to - from) * f; }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample(float f) { transform.localScale = from + (to - from) * f; }
}
