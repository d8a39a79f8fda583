/*
 * HOTween animates the public m_alpha from a start value to an end value over a set duration. Each
 * call to update copies m_alpha into the alpha of every registered Renderer's "_ModulateColor" and
 * every tk2d sprite's colour. update must be called each frame for the fade to show. When the
 * tween finishes it is killed and m_completed turns true.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections.Generic;

// Tweener to help to fade the target about
public class FadeIO {
	private Tweener m_tweener;
	private List<Renderer> m_targets = new List<Renderer>();
	private List<tk2dSpriteAnimator> m_spriteTargets = new List<tk2dSpriteAnimator>();

	public bool m_completed;
	public float m_alpha;
	
	public FadeIO()
	{
		
	}
	
	public void init(float from, float to, float duration)
	{
		m_alpha = from;
		
		TweenParms tParms = new TweenParms ();
		// The field is named by string, so renaming m_alpha breaks the tween.
		tParms.Prop ("m_alpha", to).OnStepComplete (fadeComplete);
		
		m_tweener = HOTween.To (this, duration, tParms);
		
		m_completed = false;
	}
	
	private void fadeComplete()
	{
		HOTween.Kill (m_tweener);
		m_completed = true;
	}
	
	public void clearTargets()
	{
		m_targets.Clear ();
		m_spriteTargets.Clear ();
	}
	
	public void addTarget(Renderer target)
	{
		m_targets.Add (target);
	}	
	public void addTarget(tk2dSpriteAnimator target)
	{
		m_spriteTargets.Add (target);
	}
	
	public void removeTarget(Renderer target)
	{
		// Removes only the first matching entry.
		for (int i = 0; i < m_targets.Count; ++i) {
			if (m_targets[i] == target) {
				m_targets.RemoveAt(i);
				break;
			}
		}
	}
	
	public void resetTargets()
	{
		// Only renderers are restored to full opacity; sprite targets keep their current alpha.
		for (int i = 0; i < m_targets.Count; ++i) {
			// Reading .material gives the renderer its own material instance, so the change
			// affects that renderer alone.
			Color col = m_targets[i].material.GetColor("_ModulateColor");
			col.a = 1.0f;
			m_targets[i].material.SetColor("_ModulateColor", col);
		}
	}
	
	public void removeTarget(tk2dSpriteAnimator target)
	{
		for (int i = 0; i < m_spriteTargets.Count; ++i) {
			if (m_spriteTargets[i] == target) {
				m_spriteTargets.RemoveAt (i);
				break;
			}
		}
	}
	
	public void update()
	{
		for (int i = 0; i < m_targets.Count; ++i) {
			Color col = m_targets[i].material.GetColor("_ModulateColor");
			col.a = m_alpha;
			m_targets[i].material.SetColor("_ModulateColor", col);
		}
		for (int i = 0; i < m_spriteTargets.Count; ++i) {
			Color col = m_spriteTargets[i].Sprite.color;
			col.a = m_alpha;
			m_spriteTargets[i].Sprite.color = col;
		}
	}
}
