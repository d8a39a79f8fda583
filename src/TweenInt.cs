using UnityEngine;

/// <summary>
/// An int that moves linearly from one value to another over the given seconds (real time).
/// </summary>
public class TweenInt
{
	private int m_from;
	private int m_to;
	private float m_seconds;
	private float m_start;

	public TweenInt(int from, int to, float seconds)
	{
		m_from = from;
		m_to = to;
		m_seconds = seconds;
		m_start = Time.realtimeSinceStartup;
	}

	public int Value {
		get {
			float t = m_seconds > 0 ? Mathf.Clamp01((Time.realtimeSinceStartup - m_start) / m_seconds) : 1f;
			return m_from + Mathf.RoundToInt((m_to - m_from) * t);
		}
	}
}
