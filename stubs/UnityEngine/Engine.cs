// Stands in for the Unity engine (frame loop, lifecycle, messages, Time, Input, Debug); Engine is the host's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_cos = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<int, Action> s_scenes = new Dictionary<int, Action>();
		static readonly List<Action> s_loads = new List<Action>();
		static bool s_inStep;
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested;

		public static void Step(float dt = 1f / 30f)
		{
			s_inStep = true;
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += dt;
			Input.BeginFrame();
			for (bool any = true; any;)
			{
				any = false;
				foreach (var mb in s_scripts.ToArray())
					if (!mb.m_started && mb.m_live && !mb.m_dead)
					{
						mb.m_started = any = true;
						object r;
						Send(mb, "Start", null, false, out r);
						if (r is IEnumerator e) StartCo(mb, e, "Start");
					}
			}
			Each("Update");
			foreach (var c in s_cos.ToArray())
				if (!c.m_done && Time.frameCount > c.m_frame && (c.m_wait is WaitForSeconds ? Time.time >= c.m_until : !(c.m_wait is Coroutine w) || w.m_done)) Advance(c);
			Each("LateUpdate");
			// Collision messages go out here, after LateUpdate and once per Step, and no
			// FixedUpdate message is sent. Unity runs its physics steps before Update.
			Physics.Step();
			for (int i = 0; i < s_doomed.Count; i++)
				if (s_doomed[i].Value <= Time.time) { var o = s_doomed[i].Key; s_doomed.RemoveAt(i--); Kill(o); }
			s_inStep = false;
			while (s_loads.Count > 0) { var a = s_loads[0]; s_loads.RemoveAt(0); try { a(); } catch (Exception e) { Report(e); } }
			Input.EndFrame();
		}
		static void Each(string m)
		{
			object r;
			foreach (var mb in s_scripts.ToArray()) if (mb.m_started && mb.m_live && !mb.m_dead) Send(mb, m, null, false, out r);
		}

		public static void RegisterScene(int index, Action build) { s_scenes[index] = build; }
		internal static void LoadScene(int index)
		{
			Action b;
			if (!s_scenes.TryGetValue(index, out b)) { Debug.LogError("Scene " + index + " is not registered"); return; }
			// Running the registered build action leaves every existing object in place, whereas
			// Unity's single-mode scene load destroys the objects of the current scene.
			if (s_inStep) s_loads.Add(b); else b();
		}

		public static void Pause(bool paused)
		{
			object r;
			foreach (var mb in s_scripts.ToArray())
				if (mb.m_awoken && !mb.m_dead && mb.gameObject.activeInHierarchy)
				{
					Send(mb, "OnApplicationPause", paused, true, out r);
					Send(mb, "OnApplicationFocus", !paused, true, out r);
				}
		}
		public static void MouseDown(Vector3 p) { Input.s_mouse = p; Input.s_pDown = true; }
		public static void MouseMove(Vector3 p) { Input.s_mouse = p; }
		public static void MouseUp(Vector3 p) { Input.s_mouse = p; Input.s_pUp = true; }
		public static void KeyPress(KeyCode k) { Input.s_pKeys.Add(k); }

		public static void Reset()
		{
			foreach (var g in s_objects.ToArray()) if ((object)g.transform.m_parent == null) Kill(g);
			s_objects.Clear(); s_scripts.Clear(); s_cos.Clear(); s_doomed.Clear(); s_loads.Clear(); Errors.Clear();
			Physics.s_touching.Clear();
			Resources.s_cache.Clear();
			Input.Clear();
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			QuitRequested = false;
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		// messages: the most derived method of that name, taking the argument or nothing
		static readonly Dictionary<(Type, string), List<(MethodInfo, Type)>> s_methods = new Dictionary<(Type, string), List<(MethodInfo, Type)>>();
		static List<(MethodInfo, Type)> Methods(Type t, string n)
		{
			List<(MethodInfo, Type)> l;
			if (s_methods.TryGetValue((t, n), out l)) return l;
			l = new List<(MethodInfo, Type)>();
			for (var b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (var m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var ps = m.GetParameters();
					if (m.Name == n && ps.Length <= 1 && !m.IsGenericMethodDefinition) l.Add((m, ps.Length == 1 ? ps[0].ParameterType : null));
				}
			return s_methods[(t, n)] = l;
		}
		internal static bool Send(MonoBehaviour mb, string n, object arg, bool hasArg, out object result)
		{
			result = null;
			MethodInfo pick = null;
			bool one = false;
			foreach (var (m, p) in Methods(mb.GetType(), n))
				if (p != null && hasArg && (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg))) { pick = m; one = true; break; }
			if (pick == null) foreach (var (m, p) in Methods(mb.GetType(), n)) if (p == null) { pick = m; break; }
			if (pick == null) return false;
			try { result = pick.Invoke(mb, one ? new[] { arg } : null); }
			catch (Exception e) { Report(e); }
			return true;
		}

		// lifecycle
		internal static void Changed(GameObject g, bool was)
		{
			bool now = g.activeInHierarchy;
			if (!was && now) Activate(g);
			else if (was && !now) Deactivate(g);
		}
		internal static void Activate(GameObject g)
		{
			object r;
			foreach (var c in g.m_comps.ToArray())
			{
				if (c is ParticleSystem ps && ps.playOnAwake && !ps.isPlaying) ps.Play();
				var mb = c as MonoBehaviour;
				if (mb == null || mb.m_dead || !g.activeInHierarchy) continue;
				if (!mb.m_awoken) { mb.m_awoken = true; Send(mb, "Awake", null, false, out r); }
				if (mb.m_enabled && !mb.m_live && !mb.m_dead && g.activeInHierarchy) { mb.m_live = true; Send(mb, "OnEnable", null, false, out r); }
			}
			foreach (var ch in g.transform.m_children.ToArray()) if (ch.gameObject.activeInHierarchy) Activate(ch.gameObject);
		}
		internal static void Deactivate(GameObject g)
		{
			object r;
			foreach (var c in g.m_comps.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCos(mb, null);
					if (mb.m_live) { mb.m_live = false; Send(mb, "OnDisable", null, false, out r); }
				}
			foreach (var ch in g.transform.m_children.ToArray()) if (ch.gameObject.m_active) Deactivate(ch.gameObject);
		}
		internal static void EnableChanged(MonoBehaviour mb)
		{
			object r;
			if (!mb.m_awoken || mb.m_dead || !mb.gameObject.activeInHierarchy) return;
			if (mb.m_enabled && !mb.m_live) { mb.m_live = true; Send(mb, "OnEnable", null, false, out r); }
			else if (!mb.m_enabled && mb.m_live) { mb.m_live = false; Send(mb, "OnDisable", null, false, out r); }
		}
		internal static List<Object> Live(Type t)
		{
			var l = new List<Object>();
			foreach (var g in s_objects)
			{
				if (!g.activeInHierarchy) continue;
				if (t.IsInstanceOfType(g)) l.Add(g);
				foreach (var c in g.m_comps) if (t.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}

		// destroy
		internal static void QueueDestroy(Object o, float t)
		{
			if ((object)o != null && !o.m_dead) s_doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}
		internal static void Kill(Object o)
		{
			if ((object)o == null || o.m_dead) return;
			object r;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy) Deactivate(g);
				Bury(g);
				g.transform.SetParentRaw(null);
			}
			else if (o is Component c)
			{
				// Destroying a Transform silently does nothing here. Unity also refuses to destroy
				// a Transform, but it logs an error.
				if (c is Transform) return;
				if (c is MonoBehaviour mb)
				{
					StopCos(mb, null);
					if (mb.m_live) { mb.m_live = false; Send(mb, "OnDisable", null, false, out r); }
					if (mb.m_awoken) Send(mb, "OnDestroy", null, false, out r);
					s_scripts.Remove(mb);
				}
				c.m_go.m_comps.Remove(c);
				c.m_dead = true;
			}
			else o.m_dead = true;
		}
		static void Bury(GameObject g)
		{
			object r;
			foreach (var ch in g.transform.m_children.ToArray()) Bury(ch.gameObject);
			foreach (var c in g.m_comps.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					StopCos(mb, null);
					if (mb.m_awoken && !mb.m_dead) Send(mb, "OnDestroy", null, false, out r);
					s_scripts.Remove(mb);
				}
				c.m_dead = true;
			}
			g.m_dead = true;
			s_objects.Remove(g);
		}

		// Instantiate: copies the hierarchy, then the serialized fields with references inside it re-pointed
		internal static Object Clone(Object o, Vector3 pos, Quaternion rot)
		{
			if ((object)o == null || o.m_dead) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = o as GameObject ?? ((Component)o).gameObject;
			var map = new Dictionary<Object, Object>();
			var g = Build(src, map);
			foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
			foreach (var kv in map) if (kv.Key is GameObject s) ((GameObject)kv.Value).m_active = s.m_active;
			g.name = src.name + "(Clone)";
			g.transform.position = pos; g.transform.rotation = rot;
			if (g.activeInHierarchy) Activate(g);
			return map[o];
		}
		static GameObject Build(GameObject s, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag };
			g.m_active = false;
			map[s] = g;
			map[s.transform] = g.transform;
			foreach (var c in s.m_comps)
				if (!(c is Transform)) { var n = (Component)Activator.CreateInstance(c.GetType(), true); g.Attach(n); map[c] = n; }
			foreach (var ch in s.transform.m_children) Build(ch.gameObject, map).transform.SetParentRaw(g.transform);
			return g;
		}
		static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
		static readonly object Skip = new object();
		static List<FieldInfo> Fields(Type t)
		{
			List<FieldInfo> l;
			if (s_fields.TryGetValue(t, out l)) return l;
			l = new List<FieldInfo>();
			for (var b = t; b != null && b != typeof(Object) && b != typeof(object); b = b.BaseType)
				foreach (var f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) l.Add(f);
			return s_fields[t] = l;
		}
		static void CopyFields(object s, object d, Dictionary<Object, Object> map)
		{
			foreach (var f in Fields(s.GetType()))
			{
				var v = CopyValue(f.GetValue(s), map);
				if (v != Skip) f.SetValue(d, v);
			}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) { Object c; return o.m_dead ? null : map.TryGetValue(o, out c) ? c : o; }
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map); if (e == Skip) return Skip; r.SetValue(e, i); }
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (var x in (IList)v) { var e = CopyValue(x, map); if (e == Skip) return Skip; r.Add(e); }
				return r;
			}
			// Any other reference type, such as a plain class instance, returns Skip, so the clone
			// keeps its constructor value for that field. An array or List holding one is skipped
			// whole. Unity deep-copies serializable classes on Instantiate.
			return Skip;
		}

		// coroutines
		internal static Coroutine StartCo(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (mb.m_dead || !mb.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { m_owner = mb, m_name = name };
			c.m_stack.Push(e);
			s_cos.Add(c);
			Advance(c);
			return c;
		}
		static void Advance(Coroutine c)
		{
			while (!c.m_done)
			{
				var top = c.m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception x) { Report(x); c.m_done = true; break; }
				if (c.m_done) break;
				if (!more) { c.m_stack.Pop(); c.m_done = c.m_stack.Count == 0; continue; }
				var y = top.Current;
				if (y is IEnumerator n) { c.m_stack.Push(n); continue; }
				c.m_wait = y;
				c.m_frame = Time.frameCount;
				if (y is WaitForSeconds w) c.m_until = Time.time + w.m_s;
				break;
			}
			if (c.m_done) s_cos.Remove(c);
		}
		internal static void StopCos(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (var c in s_cos.ToArray())
				if (c.m_owner == (object)mb && (which == null || which(c))) { c.m_done = true; s_cos.Remove(c); }
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		/// <summary>
		/// This grows only by each Step's unscaled dt, not by real elapsed time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	/// <summary>
	/// Only Escape is defined here, while Unity's KeyCode has a member for every key and button.
	/// </summary>
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static Vector3 s_mouse;
		internal static bool s_pDown, s_pUp, s_down, s_up;
		internal static HashSet<KeyCode> s_pKeys = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get { return s_mouse; } }
		/// <summary>
		/// Only button 0 is ever reported, and button 1 or 2 is always false. Unity tracks the
		/// right and middle buttons too.
		/// </summary>
		public static bool GetMouseButtonDown(int b) { return b == 0 && s_down; }
		public static bool GetMouseButtonUp(int b) { return b == 0 && s_up; }
		/// <summary>
		/// A KeyPress reads as a release on the next Step, and no pressed or held state is kept,
		/// unlike Unity, which tracks key down, held and up separately.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) { return s_keys.Contains(k); }
		internal static void BeginFrame()
		{
			s_down = s_pDown; s_up = s_pUp; s_pDown = s_pUp = false;
			var t = s_keys; s_keys = s_pKeys; s_pKeys = t; s_pKeys.Clear();
		}
		internal static void EndFrame() { s_down = s_up = false; s_keys.Clear(); }
		internal static void Clear() { EndFrame(); s_pDown = s_pUp = false; s_pKeys.Clear(); s_mouse = Vector3.zero; }
	}

	public static class Debug
	{
		public static void Log(object m) { Console.WriteLine(m); }
		public static void LogError(object m) { Console.Error.WriteLine("Error: " + m); }
	}
}
