// Stands in for 2D Toolkit: sprite animator (plays its clip, then AnimationCompleted), sprite color, text mesh.
using System;
using UnityEngine;

public class tk2dSpriteAnimationClip
{
	public int frameCount = 8;
	public float fps = 16f;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	public tk2dSpriteAnimationClip DefaultClip = new tk2dSpriteAnimationClip();
	public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

	tk2dSpriteAnimationClip m_clip;
	float m_time;

	public tk2dBaseSprite Sprite
	{
		get {
			tk2dBaseSprite s = GetComponent<tk2dBaseSprite>();
			return s != null ? s : gameObject.AddComponent<tk2dBaseSprite>();
		}
	}

	void OnEnable() { Play(DefaultClip); }

	public void Play(tk2dSpriteAnimationClip clip) { m_clip = clip; m_time = 0f; }

	void Update()
	{
		if (m_clip == null) return;
		m_time += Time.deltaTime;
		// Every clip ends after frameCount / fps seconds and shows no frames; 2D Toolkit never
		// completes looping clips.
		if (m_time * m_clip.fps < m_clip.frameCount) return;
		tk2dSpriteAnimationClip c = m_clip;
		m_clip = null;
		if (AnimationCompleted != null) AnimationCompleted(this, c);
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}
