/*
 * Runs a two-level shooting timer. A "first loop" wait of m_firstInterval leads into a burst of
 * m_secondLoopTimes shots, spaced m_secondInterval apart, and the cycle then repeats. The
 * first-loop count limits how many waits are counted, and a negative count repeats forever.
 * onUpdate must be called each frame and returns true once the count has run out. Bullets come
 * either from a named PoolManager pool or from a private list filled by preAllocateBulletPool.
 * Subclasses can change shots through onShoot and onSecondLoopStart.
 */
using UnityEngine;
using PathologicalGames;
using System.Collections.Generic;

public class LoopedShoot
{
	public bool PlaySFXOnFirstLoopBasis { get; set; }
	
	private Vector3 m_bulletOffset = Vector3.zero;
	public Vector3 BulletOffset { get { return m_bulletOffset; } set { m_bulletOffset = value; } }
	
	protected Enemy m_owner;
	
	private bool m_isFirstLoop;
	protected int m_firstLoopTimes;
	public int m_secondLoopTimes;
	protected int m_firstLoopTimesInst;
	protected int m_secondLoopTimesInst;
			
	// time interval between 2 adjacent shoot
	protected float m_firstInterval;
	protected float m_secondInterval;
	protected float m_firstIntervalInst;
	protected float m_secondIntervalInst;
		
	protected string m_bulletPoolName;
	protected Transform m_bulletPrefab;
	protected Transform m_shootPosition;
	
	// bullet pool
	private List<Transform> m_bulletPool;
	/// <summary>
	/// Builds the list only on the first call; later calls do nothing. Each bullet holds a
	/// reference to this list and starts inactive.
	/// </summary>
	public void preAllocateBulletPool(string bulletPoolName, int bullets, Transform bulletPrefab)
	{
		if (m_bulletPool == null) {
			m_bulletPool = new List<Transform> ();
			for (int i = 0; i < bullets; ++i) {
				Transform bulletAI = PoolManager.Pools[bulletPoolName].Spawn (bulletPrefab);
				bulletAI.gameObject.GetComponent<BulletEnemy>().AffiliatedBulletPool = m_bulletPool;
				bulletAI.gameObject.SetActive(false);
				m_bulletPool.Add(bulletAI);
			}
		}
	}
	
	public void init(string bulletPoolName, Transform bullet, Transform shootPosition, int firstLoopTimes, int secondLoopTimes, float firstInterval, float secondInterval, Enemy owner)
	{
		m_bulletPoolName = bulletPoolName;
		m_bulletPrefab = bullet;
		m_shootPosition = shootPosition;
		m_firstLoopTimes = firstLoopTimes;
		m_secondLoopTimes = secondLoopTimes;
		m_firstInterval = firstInterval;
		m_secondInterval = secondInterval;
		m_owner = owner;
		reset (true);
	}
	
	public void setBulletPrefab(Transform bullet)
	{
		m_bulletPrefab = bullet;
	}
	
	public void setShootPosition(Transform position)
	{
		m_shootPosition = position;
	}
	
	/// <summary>
	/// With skipAllFirstIntervals, a burst starts at once with no wait and its first shot fires on
	/// the next update. That burst is not counted: with firstLoopTimes 2, init gives three bursts
	/// in all before onUpdate returns true.
	/// </summary>
	public void reset(bool skipAllFirstIntervals)
	{
		m_firstLoopTimesInst = m_firstLoopTimes;
		m_secondLoopTimesInst = m_secondLoopTimes;
		m_firstIntervalInst = m_firstInterval;
		m_secondIntervalInst = skipAllFirstIntervals? 0: m_secondInterval;
		
		m_isFirstLoop = !skipAllFirstIntervals;
		
		if (!m_isFirstLoop) {
			onSecondLoopStart();
		}
	}
	
	// Returns true to indicate all operations are done
	public bool onUpdate()
	{			
		if (m_isFirstLoop) {
			// Only exactly 0 ends the cycle; a negative count is never decremented below.
			if (m_firstLoopTimesInst == 0) {
				return true;
			}
			
			m_firstIntervalInst -= Time.deltaTime;
			if (m_firstIntervalInst <= 0) {
				if (m_firstLoopTimesInst > 0) {
					--m_firstLoopTimesInst;
				}
				m_isFirstLoop = false;
				m_secondIntervalInst = m_secondInterval;
				m_secondLoopTimesInst = m_secondLoopTimes;
				
				onSecondLoopStart();
				
			}
			
			return false;
		}
		
		if (PlaySFXOnFirstLoopBasis) 
		{
			// The sound plays once a burst, on the frame its first shot fires, when the count is
			// still full.
			if (m_secondLoopTimesInst == m_secondLoopTimes && m_secondIntervalInst - Time.deltaTime <= 0) 
			{
		        AudioPlayer.getInstance().playSFX(m_owner.SHOOT_SFX, false);
			}
		}
		
		// second operation
		if (m_secondLoopTimesInst <= 0) {
			m_isFirstLoop = true;
			m_firstIntervalInst = m_firstInterval;
		} else {
			m_secondIntervalInst -= Time.deltaTime;
			
			if (m_secondIntervalInst <= 0) {
				// curIndex runs from 0 to maxIndex - 1 within a burst.
				onShoot(m_secondLoopTimes - m_secondLoopTimesInst, m_secondLoopTimes);
				// The shot is counted even when onShoot returned null because the list was empty.
				--m_secondLoopTimesInst;
				
				if (m_secondLoopTimesInst <= 0) {
					m_isFirstLoop = true;
					m_firstIntervalInst = m_firstInterval;
				} else {
					m_secondIntervalInst = m_secondInterval;
				}
			}
		}
		
		return false;
	}
	
	protected virtual void onSecondLoopStart()
	{
		
	}
	
	protected virtual Transform onShoot(int curIndex, int maxIndex)
	{
		Transform bulletAI = null;
		// Without a preallocated list, each shot spawns from the named pool; with one, an empty
		// list skips the shot.
		if (m_bulletPool == null) {
			bulletAI = PoolManager.Pools[m_bulletPoolName].Spawn (m_bulletPrefab);
		} else {
			if (m_bulletPool.Count <= 0) {
				return null;
			}
			bulletAI = m_bulletPool[0];
			m_bulletPool.RemoveAt(0);
			bulletAI.gameObject.SetActive(true);
		}
		
		bulletAI.position = m_shootPosition.position + BulletOffset;
		
		BulletEnemy bullet = bulletAI.gameObject.GetComponent(typeof(BulletEnemy)) as BulletEnemy;
		bullet.init ();
		
		// Without an owner the bullet keeps the direction and speed from init, and no sound plays.
		if (m_owner != null) {
			m_owner.updateBulletDirectionAndSpeed(bullet);
			
			if (!PlaySFXOnFirstLoopBasis) 
			{
				AudioPlayer.getInstance ().playSFX (m_owner.SHOOT_SFX, false);
			}
		}
						
		return bulletAI;
	}
}
