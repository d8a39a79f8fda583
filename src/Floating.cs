/*
 * Produces horizontal and vertical offsets that each sweep back and forth between -range and
 * +range at a steady speed. onUpdate must be called each frame; the getters return the current
 * values. Both sweeps start at 0 heading negative, since the direction flags default to false.
 */
using UnityEngine;

public class Floating {
	private bool m_canFloatH;
	private bool m_canFloatV;
	private float m_floatVRange;
	private float m_floatHRange;
	private float m_floatHSpeed;
	private float m_floatVSpeed;
	private float m_floatHValue;
	private float m_floatVValue;
	
	private bool m_floatHRightForward;
	private bool m_floatVUpward;
	
	public Floating() 
	{
		
	}
	
	public void init() 
	{
		m_canFloatH = true;
		m_canFloatV = true;
		// Ranges and speeds are in units and units per second: horizontally 5 each way at 5 per
		// second, so a full swing takes about 2 seconds.
		m_floatHRange = 5.0f;
		m_floatVRange = 1.0f;
		m_floatHSpeed = 5.0f;
		m_floatVSpeed = 1.5f;
		
		reset ();
	}
	
	public void reset() 
	{
		m_floatHValue = 0.0f;
		m_floatVValue = 0.0f;
	}
	
	public float getFloatingX() 
	{
		return m_floatHValue;
	}
	
	public float getFloatingY()
	{
		return m_floatVValue;
	}
	
	public bool onUpdate() {
		float floatDistance;
		
		if (m_canFloatH) 
		{	
			floatDistance = Time.deltaTime * m_floatHSpeed;
			if (m_floatHRightForward) 
			{
				m_floatHValue += floatDistance;
				// Turns only after passing the range, so a peak can overshoot by one frame's step.
				if (m_floatHValue > m_floatHRange) 
				{
					m_floatHRightForward = !m_floatHRightForward;
				}
			} else 
			{
				m_floatHValue -= floatDistance;
				if (m_floatHValue < -m_floatHRange) 
				{
					m_floatHRightForward = !m_floatHRightForward;
				}
			}
		}
		
		if (m_canFloatV) 
		{
			floatDistance = Time.deltaTime * m_floatVSpeed;
			if (m_floatVUpward) 
			{
				m_floatVValue += floatDistance;
				if (m_floatVValue > m_floatVRange) 
				{
					m_floatVUpward = !m_floatVUpward;
				}
			} else 
			{
				m_floatVValue -= floatDistance;
				if (m_floatVValue < -m_floatVRange) 
				{
					m_floatVUpward = !m_floatVUpward;
				}
			}
		}
		// Always returns true.
		return true;
	}
}
