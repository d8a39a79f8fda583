// Stands in for the Unity engine (rendering, camera, particles, animator, sound).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material m_material;
		bool m_own;
		// as Unity: the first use of .material gives this renderer its own copy of the shared material
		public Material material
		{
			get { if (!m_own) { m_material = m_material == null ? new Material() : m_material.Copy(); m_own = true; } return m_material; }
			set { m_material = value; m_own = true; }
		}
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		public void SetColor(string prop, Color c) { m_colors[prop] = c; }
		public Color GetColor(string prop) { Color c; return m_colors.TryGetValue(prop, out c) ? c : Color.white; }
		internal Material Copy() { var m = (Material)Dup(); m.m_colors = new Dictionary<string, Color>(m_colors); return m; }
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class Font : Object { }

	public class Camera : Behaviour
	{
		// a camera maps screen pixels 1:1 onto world x/y around its own position; z comes from the argument
		public Vector3 ScreenToWorldPoint(Vector3 p) { var o = transform.position; return new Vector3(o.x + p.x, o.y + p.y, p.z); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1f;
		public bool playOnAwake = true;
		[SerializeField] float m_until = -1f;
		public bool isPlaying { get { return Time.time < m_until; } }
		public void Play() { m_until = Time.time + duration; }
		public void Emit(int count) { if (count > 0) m_until = Mathf.Max(m_until, Time.time + duration); }
		public bool IsAlive(bool withChildren = true)
		{
			if (isPlaying || !withChildren) return isPlaying;
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p.isPlaying) return true;
			return false;
		}
	}

	public class Animator : Behaviour
	{
		Dictionary<string, int> m_ints = new Dictionary<string, int>();
		public void SetInteger(string name, int v) { m_ints[name] = v; }
	}

	public class AudioSource : Behaviour
	{
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
