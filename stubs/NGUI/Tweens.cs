// Stands in for NGUI's tweens (UITweener, TweenAlpha, TweenPosition, TweenScale).
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }
	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public bool ignoreTimeScale = true;

	float m_factor, m_amount = 1f, m_startTime;
	bool m_started;
	Action m_onFinished;

	public void SetOnFinished(Action del) { m_onFinished = del; }

	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_amount < 0f ? 1f : 0f;
		Sample(m_factor);
	}

	public void Play() { Play(true); }

	public void Play(bool forward)
	{
		m_amount = Mathf.Abs(m_amount) * (forward ? 1f : -1f);
		enabled = true;
	}

	protected abstract void Sample(float f);

	protected void Update()
	{
		float dt = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float now = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		if (!m_started) { m_started = true; m_startTime = now + delay; }
		if (now < m_startTime) return;
		m_factor += (duration > 0f ? dt / duration : 1f) * Mathf.Sign(m_amount);
		if (style == Style.Loop && m_factor > 1f) m_factor -= Mathf.Floor(m_factor);
		else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f)) {
			m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
			m_amount = -m_amount;
		}
		if (style == Style.Once && (m_factor > 1f || m_factor < 0f)) {
			m_factor = Mathf.Clamp01(m_factor);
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
