/*
 * Turns an observer transform so its local down axis (-up) points at a target transform or a fixed
 * position. It can snap at once or ease by m_directionTweenFactor per second. It keeps two
 * remembered facings, one for velocity and one for look-at. update writes into whichever mode is
 * active, and the switch methods apply the stored facing at once.
 */
using UnityEngine;

public class LookAt
{
	private bool m_isLookAtDir;
	private float m_directionTweenFactor;
	private bool m_correctDirectionImmediately;
	
	private Transform m_observer;
	private Transform m_target;
	private Vector3 m_targetPos;
	private Vector3 m_velocityDir = Vector3.down;
	private Vector3 m_lookAtDir = Vector3.down;
	
	/// <summary>
	/// The transform target takes precedence; m_targetPos is used only when m_target is null.
	/// </summary>
	public void init(Transform observer, Transform target, float directionTweenFactor, bool correctDirectionImmediately)
	{
		m_observer = observer;
		m_target = target;
		
		m_directionTweenFactor = directionTweenFactor;
		m_correctDirectionImmediately = correctDirectionImmediately;
		
		m_isLookAtDir = false;
	}
	
	/// <summary>
	/// m_target is left as it was, so a Transform set by the other init still wins over this
	/// position.
	/// </summary>
	public void init(Transform observer, Vector3 target, float directionTweenFactor, bool correctDirectionImmediately)
	{
		m_observer = observer;
		m_targetPos = target;
		
		m_directionTweenFactor = directionTweenFactor;
		m_correctDirectionImmediately = correctDirectionImmediately;
		
		m_isLookAtDir = false;
	}
	
	public float getDirTweenFactor()
	{
		return m_directionTweenFactor;
	}
	
	public void setDirTweenFactor(float factor)
	{
		m_directionTweenFactor = factor;
	}	

	public void switchToVelocityDir()
	{
		// Applies the stored direction without recomputing it toward the target.
		m_observer.rotation = Quaternion.FromToRotation (Vector3.down, m_velocityDir);
		m_isLookAtDir = false;
	}
	
	public void switchToLookAtDir()
	{
		m_observer.rotation = Quaternion.FromToRotation(Vector3.down, m_lookAtDir);
		m_isLookAtDir = true;
	}
	
	public void update()
	{
		Vector3 dir = (m_target != null ? m_target.position : m_targetPos) - m_observer.position;

		if (m_correctDirectionImmediately) 
		{
			m_observer.rotation = Quaternion.FromToRotation (Vector3.down, dir.normalized);
		} else 
		{
			// tween rotation
			float dirTweenFactor = Time.deltaTime * m_directionTweenFactor;
			
			// Lerp clamps its factor to 1, so a factor of 5 at 60 fps moves about 8% of the way
			// each frame, and a very large factor snaps.
			Vector3 tmpForward = Vector3.Lerp (-m_observer.up, dir.normalized, dirTweenFactor);
			m_observer.rotation = Quaternion.FromToRotation(Vector3.down, tmpForward);
	
			 // only rotate around z-axis
			Vector3 _localEurlerAngles = m_observer.rotation.eulerAngles;	
			// Keeps only the z rotation so the observer stays turned within the XY plane.
			m_observer.rotation = Quaternion.Euler(0, 0, _localEurlerAngles.z);
		}
		
		// The new facing is stored for whichever mode is active, and the other one keeps its old
		// value.
		if (m_isLookAtDir) {
			m_lookAtDir = -m_observer.up;
		} else {
			m_velocityDir = -m_observer.up;
		}
	}
}
