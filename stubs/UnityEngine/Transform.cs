// Stands in for the Unity engine (Transform: hierarchy, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		[SerializeField] internal Vector3 m_pos;
		[SerializeField] internal Quaternion m_rot = Quaternion.identity;
		[SerializeField] internal Vector3 m_scale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get { return m_pos; } set { m_pos = value; } }
		public Quaternion localRotation { get { return m_rot; } set { m_rot = value; } }
		public Vector3 localScale { get { return m_scale; } set { m_scale = value; } }
		public Vector3 position
		{
			get { return (object)m_parent == null ? m_pos : m_parent.TransformPoint(m_pos); }
			set { m_pos = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_rot : m_parent.rotation * m_rot; }
			set { m_rot = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 lossyScale { get { return (object)m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			var v = m_pos + m_rot * Vector3.Scale(m_scale, p);
			return (object)m_parent == null ? v : m_parent.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_parent != null) p = m_parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(m_rot) * (p - m_pos), m_scale);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public Transform root { get { return (object)m_parent == null ? this : m_parent.root; } }
		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int i) { return m_children[i]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		public bool IsChildOf(Transform p) { for (var t = this; (object)t != null; t = t.m_parent) if (t == p) return true; return false; }
		public Transform Find(string path)
		{
			var t = this;
			foreach (var n in path.Split('/'))
			{
				Transform f = null;
				foreach (var c in t.m_children) if (c.name == n) { f = c; break; }
				if (f == null) return null;
				t = f;
			}
			return t;
		}
		void SetParent(Transform p)
		{
			if ((object)p == m_parent) return;
			var wp = position; var wr = rotation; var ws = lossyScale;
			bool was = gameObject.activeInHierarchy;
			SetParentRaw(p);
			position = wp; rotation = wr;
			m_scale = (object)p == null ? ws : Div(ws, p.lossyScale);
			Engine.Changed(gameObject, was);
		}
		internal void SetParentRaw(Transform p)
		{
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if ((object)p != null) p.m_children.Add(this);
		}
	}
}
