// Stands in for the Unity engine (physics: box colliders whose world boxes overlap collide; raycasts hit nothing).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		internal virtual bool Box(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Box(out Vector3 min, out Vector3 max)
		{
			var t = transform;
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				var c = t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f)));
				min = new Vector3(Mathf.Min(min.x, c.x), Mathf.Min(min.y, c.y), Mathf.Min(min.z, c.z));
				max = new Vector3(Mathf.Max(max.x, c.x), Mathf.Max(max.y, c.y), Mathf.Max(max.z, c.z));
			}
			return true;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// This always returns false with an empty hit, whereas Unity tests the ray against the
		/// colliders in the scene.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }

		/// <summary>
		/// Overlapping boxes collide without any Rigidbody, and pairs that separate get no
		/// OnCollisionExit. Unity needs a Rigidbody for collision messages and sends an exit
		/// message. The single contact point is the centre of the overlap box.
		/// </summary>
		internal static void Step()
		{
			var live = new List<(Collider c, Vector3 min, Vector3 max)>();
			foreach (var g in Engine.s_objects)
			{
				if (!g.activeInHierarchy) continue;
				foreach (var c in g.m_comps)
				{
					Vector3 min, max;
					if (c is Collider k && k.enabled && k.Box(out min, out max)) live.Add((k, min, max));
				}
			}
			var now = new HashSet<(Collider, Collider)>();
			var hits = new List<(Collider, Collider, Vector3, bool)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					var a = live[i]; var b = live[j];
					if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) continue;
					Transform ta = a.c.transform, tb = b.c.transform;
					if (ta.IsChildOf(tb) || tb.IsChildOf(ta)) continue;
					var lo = new Vector3(Mathf.Max(a.min.x, b.min.x), Mathf.Max(a.min.y, b.min.y), Mathf.Max(a.min.z, b.min.z));
					var hi = new Vector3(Mathf.Min(a.max.x, b.max.x), Mathf.Min(a.max.y, b.max.y), Mathf.Min(a.max.z, b.max.z));
					now.Add((a.c, b.c));
					hits.Add((a.c, b.c, (lo + hi) * 0.5f, s_touching.Contains((a.c, b.c))));
				}
			s_touching = now;
			foreach (var (a, b, p, stay) in hits)
			{
				if (a.m_dead || b.m_dead) continue;
				string m = stay ? "OnCollisionStay" : "OnCollisionEnter";
				Deliver(a, b, p, m);
				if (!a.m_dead && !b.m_dead) Deliver(b, a, p, m);
			}
		}
		static void Deliver(Collider self, Collider other, Vector3 p, string m)
		{
			var col = new Collision { collider = other, contacts = new[] { new ContactPoint { point = p } } };
			object r;
			foreach (var c in self.gameObject.m_comps.ToArray())
				if (c is MonoBehaviour mb && !mb.m_dead && mb.gameObject.activeInHierarchy) Engine.Send(mb, m, col, true, out r);
		}
	}
}
