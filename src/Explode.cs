/*
 * Returns this tk2d-animated effect to the Effect pool as soon as its animation finishes.
 */
using UnityEngine;

public class Explode : Actor {
	
	private tk2dSpriteAnimator m_anim;
	
	void Start () {
		
		m_anim = GetComponent<tk2dSpriteAnimator>();
		m_anim.AnimationCompleted = completeDelegate;
	}
	
	void completeDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		despawn("Effect", transform);
	}
}
