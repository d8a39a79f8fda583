// Stands in for the Unity engine (object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public class Object
	{
		internal bool m_dead;
		string m_name = "";
		public virtual string name { get { return m_name; } set { m_name = value; } }
		static bool Dead(Object o) { return (object)o == null || o.m_dead; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : (object)a == (object)b; }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && m_dead; }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object Dup() { return (Object)MemberwiseClone(); }

		public static void Destroy(Object o, float t = 0f) { Engine.QueueDestroy(o, t); }
		public static Object Instantiate(Object o, Vector3 p, Quaternion r) { return Engine.Clone(o, p, r); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Live(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { var l = Engine.Live(typeof(T)); return l.Count > 0 ? (T)l[0] : null; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_comps = new List<Component>();
		internal bool m_active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.s_objects.Add(this);
		}
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && !m_dead && ((object)transform.m_parent == null || transform.m_parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } }
		public void SetActive(bool v)
		{
			if (m_active == v || m_dead) return;
			bool was = activeInHierarchy;
			m_active = v;
			Engine.Changed(this, was);
		}

		internal void Attach(Component c)
		{
			c.m_go = this;
			m_comps.Add(c);
			if (c is MonoBehaviour mb) Engine.s_scripts.Add(mb);
			else if (!(c is ParticleSystem)) return;
			if (activeInHierarchy) Engine.Activate(this);
		}
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public T GetComponent<T>() { foreach (var c in m_comps) if (c is T t) return t; return default(T); }
		public Component GetComponent(Type t) { foreach (var c in m_comps) if (t.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in m_comps) if (c is T t) l.Add(t); return l.ToArray(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool all)
		{
			if (!all && !activeInHierarchy) return;
			foreach (var c in m_comps) if (c is T t) l.Add(t);
			foreach (var ch in transform.m_children.ToArray()) ch.gameObject.Collect(l, all);
		}

		public void SendMessage(string m, object v)
		{
			bool got = false;
			foreach (var c in m_comps.ToArray())
			{
				object r;
				if (c is MonoBehaviour mb && !mb.m_dead) got |= Engine.Send(mb, m, v, true, out r);
			}
			if (!got) Debug.LogError("SendMessage " + m + " has no receiver! (" + name + ")");
		}

		public static GameObject Find(string path)
		{
			bool rooted = path.StartsWith("/");
			var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (var g in Engine.s_objects.ToArray())
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (rooted && (object)g.transform.m_parent != null)) continue;
				var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;
		public GameObject gameObject { get { return m_go; } }
		public Transform transform { get { return m_go == null ? null : m_go.transform; } }
		public override string name { get { return m_go.name; } set { m_go.name = value; } }
		public T GetComponent<T>() { return m_go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; if (this is MonoBehaviour mb) Engine.EnableChanged(mb); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_live, m_started;
		public Coroutine StartCoroutine(IEnumerator e) { return Engine.StartCo(this, e, null); }
		public Coroutine StartCoroutine(string method)
		{
			object r;
			Engine.Send(this, method, null, false, out r);
			return Engine.StartCo(this, r as IEnumerator, method);
		}
		public void StopCoroutine(string method) { Engine.StopCos(this, c => c.m_name == method); }
	}

	public sealed class WaitForSeconds
	{
		internal float m_s;
		public WaitForSeconds(float s) { m_s = s; }
	}
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal string m_name;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal bool m_done;
		internal object m_wait;
		internal int m_frame;
		internal float m_until;
	}
}
