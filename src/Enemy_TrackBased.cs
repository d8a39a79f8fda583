/*
 * Moves an enemy along a curved path through the positions of TRACK's children, with HOTween
 * driving transform.position. Awake gathers the waypoints and init builds the tween. The enemy
 * counts as out of bounds once a path cycle completes.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;

public class Enemy_TrackBased : Enemy
{
	public Transform TRACK;
	public float TB_TRACK_DURATION = 10.0f;
	public bool TB_INVERSE_TRACK;
	public bool TB_LOOP_TRACK;
	public bool TB_TIME_BASED;

	private List<Vector3> m_wayPoints = new List<Vector3>();
	private int m_curTargetIndex;
	private bool m_outOfBounds;
	
	public override void init ()
	{
		base.init ();
		
		// tween
		TweenParms tParms = new TweenParms();
        PlugVector3Path plugVector3Path = new PlugVector3Path(m_wayPoints.ToArray(), PathType.Curved).OrientToPath().Is2D(false);
        tParms.Prop ("position", plugVector3Path).OnStepComplete (PathCycleComplete);
		// With SpeedBased, HOTween reads TB_TRACK_DURATION as a speed instead of a time in
		// seconds.
		if (!TB_TIME_BASED) {
			tParms.SpeedBased ();
		}
		if (TB_LOOP_TRACK) {
			tParms.Loops(-1);
		}
		m_tweener = HOTween.To (transform, TB_TRACK_DURATION, tParms);
		
		m_outOfBounds = false;
	}
	
	/// <summary>
	/// On a looping track this fires at the end of each lap, so the flag is set after the first
	/// lap.
	/// </summary>
	void PathCycleComplete()
	{
		m_outOfBounds = true;
	}

	/// <summary>
	/// Waypoints are read here, so init's path uses the TRACK children where they stand at Awake
	/// time.
	/// </summary>
	void Awake () {
		setupWayPoints ();
	}
	
	void Update () {
		onUpdate ();
	}
	
	protected override bool checkOutOfBounds ()
	{
		return m_outOfBounds;
	}
	
	protected void setupWayPoints()
	{
		// get the way points
		m_wayPoints.Clear ();
		if (TB_INVERSE_TRACK) {
			for (int i = TRACK.childCount - 1; i>= 0; i--) {
				m_wayPoints.Add(TRACK.GetChild(i).position);
			}
		} else {
			foreach (Transform child in TRACK) {
				m_wayPoints.Add (child.position);
			}
		}
	}	
}
