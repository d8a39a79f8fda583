/*
 * Homes in on the player. Each update it moves along its own facing (-transform.up), and it never
 * reports being out of bounds.
 */
using UnityEngine;

public class Enemy_Trace : Enemy
{
	Transform m_target;
	
	public override void init ()
	{
		// Set before base.init runs, so it is already true during base setup.
		LOOK_AT_PLAYER = true;
		
		base.init ();
		
		m_target = SceneEngine_Play.getInstance ().getCurrentPlayer();	
	}
	
	public override void onUpdate ()
	{
		base.onUpdate ();
		
		// get to target
		setVelocity (-transform.up);
		transform.position = getNextPos ();
	}
	
	void Update () {
		onUpdate ();
	}
	
	protected override bool checkOutOfBounds ()
	{
		return false;
	}
}
