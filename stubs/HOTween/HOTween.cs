// Stands in for HOTween (Holoville): tweens of a target's fields/properties by name, driven each frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	public enum EaseType { EaseOutQuad, EaseOutBack }
	public enum PathType { Curved }

	public class TweenParms
	{
		internal List<object[]> m_props = new List<object[]>();
		internal EaseType m_ease = EaseType.EaseOutQuad;
		internal int m_loops = 1;
		internal bool m_speedBased;
		internal Action m_onStep;

		public TweenParms Prop(string name, object value) { m_props.Add(new object[] { name, value }); return this; }
		public TweenParms Ease(EaseType ease) { m_ease = ease; return this; }
		public TweenParms Loops(int loops) { m_loops = loops; return this; }
		public TweenParms SpeedBased() { m_speedBased = true; return this; }
		public TweenParms OnStepComplete(Action cb) { m_onStep = cb; return this; }
	}

	public class Tweener
	{
		class Prop { public MemberInfo m; public Type type; public object from, to; public PlugVector3Path path; }

		internal object m_target;
		internal bool m_killed;
		TweenParms m_p;
		List<Prop> m_props = new List<Prop>();
		float m_dur, m_time;
		int m_done;

		internal Tweener(object target, float duration, TweenParms p)
		{
			m_target = target; m_p = p; m_dur = duration;
			float longest = 0f;
			foreach (object[] d in p.m_props) {
				const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				Prop pr = new Prop();
				FieldInfo f = target.GetType().GetField((string)d[0], F);
				PropertyInfo pi = f == null ? target.GetType().GetProperty((string)d[0], F) : null;
				if (f == null && (pi == null || !pi.CanWrite)) continue; // the target lacks it: passed over
				pr.m = (MemberInfo)f ?? pi;
				pr.type = f != null ? f.FieldType : pi.PropertyType;
				pr.from = get(pr);
				// Only float and Vector3 members, or a path, are tweened in this stub; a value of
				// any other type is skipped, whereas HOTween also tweens types such as Color and
				// int.
				pr.path = d[1] as PlugVector3Path;
				if (pr.path != null) pr.path.build((Vector3)pr.from);
				else if (pr.type == d[1].GetType() && (d[1] is float || d[1] is Vector3)) pr.to = d[1];
				else continue;
				m_props.Add(pr);
				longest = Mathf.Max(longest, pr.path != null ? pr.path.m_length : distance(pr.from, pr.to));
			}
			if (p.m_speedBased) m_dur = duration > 0f ? longest / duration : 0f;
		}

		object get(Prop p) { return p.m is FieldInfo ? ((FieldInfo)p.m).GetValue(m_target) : ((PropertyInfo)p.m).GetValue(m_target); }
		void set(Prop p, object v) { if (p.m is FieldInfo) ((FieldInfo)p.m).SetValue(m_target, v); else ((PropertyInfo)p.m).SetValue(m_target, v); }

		static float distance(object a, object b)
		{
			return a is float ? Mathf.Abs((float)b - (float)a) : ((Vector3)b - (Vector3)a).magnitude;
		}

		static object lerp(object a, object b, float t)
		{
			return a is float ? (float)a + ((float)b - (float)a) * t : (object)((Vector3)a + ((Vector3)b - (Vector3)a) * t);
		}

		float ease(float t)
		{
			if (m_p.m_ease == EaseType.EaseOutBack) { const float s = 1.70158f; t -= 1f; return t * t * ((s + 1f) * t + s) + 1f; }
			return -t * (t - 2f);
		}

		void apply(float t)
		{
			float e = ease(t);
			foreach (Prop p in m_props) {
				if (p.path == null) { set(p, lerp(p.from, p.to, e)); continue; }
				Vector3 dir;
				set(p, p.path.at(e, out dir));
				Transform tr = m_target as Transform;
				if (p.path.m_orient && tr != null && dir.sqrMagnitude > 1e-8f)
					tr.rotation = p.path.m_2d ? Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg) : Quaternion.LookRotation(dir);
			}
		}

		// Advances by dt; true when the tween is over.
		internal bool step(float dt)
		{
			UnityEngine.Object o = m_target as UnityEngine.Object;
			if (m_killed || (o is UnityEngine.Object && o == null)) return true;
			m_time += dt;
			while (m_time >= m_dur) {
				apply(1f);
				++m_done;
				if (m_p.m_onStep != null) m_p.m_onStep();
				if (m_killed || (m_p.m_loops >= 0 && m_done >= m_p.m_loops) || m_dur <= 0f) return true;
				m_time -= m_dur;
			}
			apply(m_time / m_dur);
			return false;
		}
	}

	public static class HOTween
	{
		static List<Tweener> s_tweens = new List<Tweener>();
		static Driver s_driver;

		class Driver : MonoBehaviour
		{
			void Update()
			{
				foreach (Tweener t in s_tweens.ToArray())
					if (t.step(Time.deltaTime)) { t.m_killed = true; s_tweens.Remove(t); }
			}
		}

		public static Tweener To(object target, float duration, TweenParms p)
		{
			if (s_driver == null) {
				s_tweens.Clear();
				s_driver = new GameObject("HOTween").AddComponent<Driver>();
			}
			Tweener t = new Tweener(target, duration, p);
			s_tweens.Add(t);
			return t;
		}

		// Kills the given tweener, or every tween of the given target.
		public static void Kill(object tweenerOrTarget)
		{
			for (int i = s_tweens.Count - 1; i >= 0; --i) {
				Tweener t = s_tweens[i];
				if (t == tweenerOrTarget || t.m_target == tweenerOrTarget) { t.m_killed = true; s_tweens.RemoveAt(i); }
			}
		}
	}
}

namespace Holoville.HOTween.Plugins
{
	// A Catmull-Rom path through waypoints from the current value, walked at even speed.
	public class PlugVector3Path
	{
		Vector3[] m_points;
		internal bool m_orient, m_2d;
		internal float m_length;
		List<Vector3> m_poly = new List<Vector3>();
		List<float> m_dist = new List<float>();

		public PlugVector3Path(Vector3[] points, PathType type) { m_points = points; }
		public PlugVector3Path OrientToPath() { m_orient = true; return this; }
		public PlugVector3Path Is2D(bool is2D) { m_2d = is2D; return this; }

		internal void build(Vector3 start)
		{
			List<Vector3> p = new List<Vector3>(m_points);
			if (p.Count == 0 || (p[0] - start).sqrMagnitude > 1e-6f) p.Insert(0, start);
			m_poly.Clear(); m_dist.Clear();
			m_poly.Add(p[0]); m_dist.Add(0f);
			const int steps = 16;
			for (int i = 0; i + 1 < p.Count; ++i) {
				Vector3 a = p[Mathf.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Mathf.Min(i + 2, p.Count - 1)];
				for (int s = 1; s <= steps; ++s) {
					float t = (float)s / steps, t2 = t * t, t3 = t2 * t;
					Vector3 q = 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * t2 + (3f * b - a - 3f * c + d) * t3);
					m_dist.Add(m_dist[m_dist.Count - 1] + (q - m_poly[m_poly.Count - 1]).magnitude);
					m_poly.Add(q);
				}
			}
			m_length = m_dist[m_dist.Count - 1];
		}

		internal Vector3 at(float t, out Vector3 dir)
		{
			dir = Vector3.zero;
			if (m_poly.Count < 2) return m_poly[0];
			float want = Mathf.Clamp01(t) * m_length;
			int i = 1;
			while (i < m_poly.Count - 1 && m_dist[i] < want) ++i;
			float seg = m_dist[i] - m_dist[i - 1];
			dir = m_poly[i] - m_poly[i - 1];
			return seg > 0f ? m_poly[i - 1] + dir * ((want - m_dist[i - 1]) / seg) : m_poly[i];
		}
	}
}
