// The command loop: what a player's taps and keys would do, one command a line (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	/// <summary>
	/// Every command runs at once against the live scene. Handlers, fields and properties are found
	/// by reflection, so the words in a command must match the game's own method and property
	/// names.
	/// </summary>
	public static class Commands
	{
		/// <summary>
		/// Covers every member kind, public or not, static or instance. methods() adds DeclaredOnly
		/// to it; toggle() uses it as it is.
		/// </summary>
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Splits on spaces and tabs and dispatches on the first word. An empty line would leave w
		/// empty, so the caller drops blank lines before calling this.
		/// </summary>
		public static void run(string line)
		{
			string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			switch (w[0]) {
			case "frames":
				// "frames 90" calls Engine.Step ninety times with 1/30 each; with no count it
				// steps once.
				int n = w.Length > 1 ? int.Parse(w[1]) : 1;
				for (int i = 0; i < n; i++) Engine.Step(1f / 30f);
				break;
			case "send":
				// The argument is everything after the method word, so it may hold spaces. from()
				// gives null when there is none.
				send(find(w[1]), w[2], from(line, 3));
				break;
			case "toggle":
				toggle(find(w[1]));
				break;
			case "type":
				// With no text after the path, the input gets the empty string rather than null.
				find(w[1]).GetComponent<UIInput>().value = from(line, 2) ?? "";
				break;
			case "push":
				push(w);
				break;
			case "mouse":
				// Coordinates parse in the invariant culture, so "1.5" reads the same under any
				// locale. Any word other than "down" or "up" counts as a move.
				Vector3 p = new Vector3(f(w[2]), f(w[3]), 0f);
				if (w[1] == "down") Engine.MouseDown(p);
				else if (w[1] == "up") Engine.MouseUp(p);
				else Engine.MouseMove(p);
				break;
			case "key":
				// Key names match KeyCode members ignoring case, so "escape" and "Escape" are the
				// same key.
				Engine.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				break;
			case "pause":
				Engine.Pause(true);
				break;
			case "resume":
				Engine.Pause(false);
				break;
			case "load":
				Application.LoadLevelAdditive(int.Parse(w[1]));
				break;
			case "show":
				show();
				break;
			default:
				Console.WriteLine("commands: frames N | send PATH METHOD [ARG] | toggle PATH | type PATH TEXT | push DIALOG [PARAM] [gear N | item N | WORDS] | mouse down|move|up X Y | key NAME | pause | resume | load N | show | quit");
				break;
			}
		}

		static float f(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// The line's text from its k-th word on (spaces kept), or null.
		static string from(string line, int k)
		{
			// Splitting into at most k+1 pieces leaves everything after the k-th separator in the
			// last piece. For example, "send A onClick hi there" with k 3 gives "hi there". Trim
			// drops any separators left at its start.
			string[] parts = line.Split(new[] { ' ', '\t' }, k + 1, StringSplitOptions.RemoveEmptyEntries);
			return parts.Length > k ? parts[k].Trim() : null;
		}

		// A path from a root object's name, "/"-separated; "NAME#k" is the k-th child of that name (from 0).
		public static GameObject find(string path)
		{
			string[] segs = path.Split('/');
			// The leading "/" makes GameObject.Find match only a root object of that name.
			GameObject root = GameObject.Find("/" + segs[0]);
			if (root == null) throw new Exception("no object " + segs[0]);
			Transform t = root.transform;
			for (int i = 1; i < segs.Length; i++) {
				string[] nk = segs[i].Split('#');
				int k = nk.Length > 1 ? int.Parse(nk[1]) : 0;
				Transform c = null;
				for (int j = 0; j < t.childCount && c == null; j++)
					if (t.GetChild(j).name == nk[0] && k-- == 0) c = t.GetChild(j);
				// The message shows the path up to and including the segment that failed.
				if (c == null) throw new Exception("no object " + string.Join("/", segs, 0, i + 1));
				t = c;
			}
			return t.gameObject;
		}

		/// <summary>
		/// Builds the path that find() reads back. Walking up to the root, each non-root name gets
		/// "#k", where k is the number of earlier siblings with the same name; the suffix is left
		/// off when k is 0. For a parent with children A, B, A, the second A is written "A#1". The
		/// root gets no index, since find() looks roots up by name alone.
		/// </summary>
		public static string pathOf(Transform t)
		{
			string p = null;
			for (; t != null; t = t.parent) {
				string n = t.name;
				if (t.parent != null) {
					int k = 0;
					for (int j = 0; t.parent.GetChild(j) != t; j++) if (t.parent.GetChild(j).name == n) k++;
					if (k > 0) n += "#" + k;
				}
				p = p == null ? n : n + "/" + p;
			}
			return p;
		}

		// Every active label's text, in the hierarchy's order.
		static void labels(Transform t)
		{
			// An inactive object hides its whole subtree, because the recursion stops here.
			if (!t.gameObject.activeSelf) return;
			UILabel l = t.GetComponent<UILabel>();
			// Line breaks are written as \n so that each label stays on one output line.
			if (l != null && !string.IsNullOrEmpty(l.text)) Console.WriteLine("  " + pathOf(t) + ": " + l.text.Replace("\n", "\\n"));
			for (int i = 0; i < t.childCount; i++) labels(t.GetChild(i));
		}

		/// <summary>
		/// Yields the methods with this name that take at most one required parameter, since every
		/// parameter after the first must be optional. The walk goes from the object's own class up
		/// to, but not including, MonoBehaviour. DeclaredOnly gives each class only its own
		/// declarations, so a derived class's method comes before its base's. For a GameObject the
		/// walk runs until BaseType is null.
		/// </summary>
		static IEnumerable<MethodInfo> methods(Type t, string name)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(ALL | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Skip(1).All(p => p.IsOptional)) yield return m;
		}

		// What NGUI does on a click: the handler METHOD on the object's scripts (else on the object
		// itself, as SetActive), handed the argument or, when none is given, the clicked object.
		static void send(GameObject go, string method, string arg)
		{
			var targets = go.GetComponents<MonoBehaviour>().Cast<object>().ToList();
			// When no script has the method, the GameObject itself becomes the only target. This
			// is how "send PATH SetActive false" reaches GameObject.SetActive.
			if (!targets.Any(t => methods(t.GetType(), method).Any())) targets = new List<object> { go };
			bool any = false;
			foreach (object mb in targets) {
				// Every target with a match is invoked, not only the first. Overloads rank first
				// when having parameters matches whether an argument was given. OrderBy is stable,
				// so ties keep the derived-first order of methods().
				MethodInfo m = methods(mb.GetType(), method).OrderBy(x => x.GetParameters().Length > 0 == (arg != null) ? 0 : 1).FirstOrDefault();
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				// Only the first parameter gets the converted argument, and only when an argument
				// was given or the parameter is required. With no argument, a required GameObject
				// or Component parameter receives the clicked object through convert(). Every
				// other parameter takes its default value.
				object[] args = ps.Select(p => p.Position == 0 && (arg != null || !p.IsOptional) ? convert(arg, p.ParameterType, go) : p.DefaultValue).ToArray();
				object r = m.Invoke(mb, args);
				// A returned IEnumerator is started as a coroutine on the target that returned it.
				if (r is IEnumerator) ((MonoBehaviour)mb).StartCoroutine((IEnumerator)r);
				any = true;
			}
			// Printed only when no target had a usable method.
			if (!any) Console.WriteLine("no " + method + " on " + pathOf(go.transform));
		}

		/// <summary>
		/// Turns the command's text into a value of type t. GameObject and Component types read the
		/// text as a find() path, or use self when there is no text; the result is then the object
		/// itself or its component of type t. Any other type with no text gets its default: 0,
		/// false or null.
		/// </summary>
		static object convert(string s, Type t, GameObject self)
		{
			bool unity = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
			if (s == null) {
				if (!unity) return t.IsValueType ? Activator.CreateInstance(t) : null;
			} else if (!unity) {
				if (t == typeof(string)) return s;
				if (t.IsEnum) return Enum.Parse(t, s, true);
				if (t == typeof(object)) {
					int i; float v; bool b;
					// For a parameter of type object, the text is tried as int, then float, then
					// bool, and otherwise kept as a string. So "3" gives 3, "2.5" gives 2.5f and
					// "True" gives true.
					if (int.TryParse(s, out i)) return i;
					if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return v;
					if (bool.TryParse(s, out b)) return b;
					return s;
				}
				// Any other type goes through Convert.ChangeType in the invariant culture, e.g.
				// "false" becomes a bool for SetActive.
				return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			} else {
				self = find(s);
			}
			return t == typeof(GameObject) ? (object)self : self.GetComponent(t);
		}

		// Flips the toggle and hands it to the handler that takes a UIToggle: on a script above it
		// (a dialog's own toggle) or else any live script's public one (the confirm dialog's).
		static void toggle(GameObject go)
		{
			UIToggle tg = go.GetComponent<UIToggle>();
			// The value flips before any handler runs, so the handler sees the new state.
			tg.value = !tg.value;
			IEnumerable<MonoBehaviour> near = Enumerable.Empty<MonoBehaviour>();
			// Scripts on the object come first, then those of each ancestor up to the root, so the
			// nearest handler wins.
			for (Transform t = go.transform; t != null; t = t.parent) near = near.Concat(t.GetComponents<MonoBehaviour>());
			// All live scripts follow the near ones. A near script appears twice, but the first
			// hit returns before the second is reached.
			foreach (MonoBehaviour mb in near.Concat(UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())) {
				foreach (MethodInfo m in mb.GetType().GetMethods(ALL)) {
					ParameterInfo[] ps = m.GetParameters();
					// A handler takes exactly one UIToggle and is declared in the assembly that
					// holds Global. A handler on a near script may be non-public; anywhere else it
					// must be public. If nothing matches, the toggle stays flipped and no handler
					// is called.
					if (ps.Length == 1 && ps[0].ParameterType == typeof(UIToggle) && m.DeclaringType.Assembly == typeof(Global).Assembly
						&& (m.IsPublic || near.Contains(mb))) {
						m.Invoke(mb, new object[] { tg });
						return;
					}
				}
			}
		}

		// Opens a dialog as the screens do: pushDialog(name, PARAM, the other words as a list of strings,
		// as a mail's fields), then the bag's gear N through its Gear property, or the bag's item N
		// through Id and Index (as the bag opens SpecialOP).
		static void push(string[] w)
		{
			// A value of -1 means no gear or item was asked for. param stays 0 unless the first
			// word after the dialog name is an integer; a failed TryParse also leaves it at 0.
			int param = 0, gear = -1, item = -1;
			var values = new List<string>();
			// "push Mail 3 Hi there" gives param 3 and values ["Hi", "there"]. "push Bag gear 2"
			// sets gear to 2 and leaves no values. A final "gear" or "item" with no number after
			// it is kept as a value.
			for (int i = 2; i < w.Length; i++) {
				if (w[i] == "gear" && i + 1 < w.Length) gear = int.Parse(w[++i]);
				else if (w[i] == "item" && i + 1 < w.Length) item = int.Parse(w[++i]);
				else if (i == 2 && int.TryParse(w[i], out param)) continue;
				else values.Add(w[i]);
			}
			// An empty word list is passed as null, not as an empty list.
			PopupDialog dlg = DialogMgr.getInstance().pushDialog(w[1], param, values.Count > 0 ? values : null);
			if (dlg == null) { Console.WriteLine("no dialog " + w[1]); return; }
			Type t = dlg.GetType();
			if (gear >= 0 && t.GetProperty("Gear") == null) Console.WriteLine(w[1] + " takes no gear");
			else if (gear >= 0) t.GetProperty("Gear").SetValue(dlg, Inventory.getInstance().Gears[gear]);
			if (item >= 0) {
				SpecialInstance si = Inventory.getInstance().Specials[item];
				// Both properties are set by reflection on the dialog: Id from the item's "gid"
				// entry and Index from its m_index.
				t.GetProperty("Id").SetValue(dlg, (int)si.m_data["gid"]);
				t.GetProperty("Index").SetValue(dlg, si.m_index);
			}
		}

		static string at(Transform t)
		{
			// Prints x and y with at most one decimal in the invariant culture: position (2.46,
			// -27) prints "(2.5,-27)".
			return "(" + t.position.x.ToString("0.#", CultureInfo.InvariantCulture) + "," + t.position.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
		}

		static void show()
		{
			// m_dialogs is read by reflection from DialogMgr's instance. Names print in the
			// reverse of that collection's own order, joined by " > ".
			var stack = (IEnumerable)typeof(DialogMgr).GetField("m_dialogs", ALL).GetValue(DialogMgr.getInstance());
			Console.WriteLine("dialogs: [" + string.Join(" > ", stack.Cast<PopupDialog>().Reverse().Select(d => d.gameObject.name)) + "]");
			// The walk starts only at roots; labels() descends from each one.
			foreach (Transform r in UnityEngine.Object.FindObjectsOfType<Transform>()) if (r.parent == null) labels(r);
			foreach (ConsumableListPanel cp in UnityEngine.Object.FindObjectsOfType<ConsumableListPanel>())
				Console.WriteLine("consumables (" + cp.CurScene + " mode): " + string.Join(", ", cp.GetComponentsInChildren<ConsumableListItem>().Select(i => pathOf(i.transform) + " item " + i.ItemId)));
			// The play lines need the play scene's engine, so outside play the output stops here.
			if (SceneEngine_Play.getInstance() == null) return;
			GameDataCenter dc = GameDataCenter.getInstance();
			SceneEngine_Play sc = SceneEngine_Play.getInstance();
			// Speed is shown only when RushFactor differs from 1. The two bracketed flags read the
			// resident HUD's boss-warning object and its level-up effect.
			Console.WriteLine("play: " + sc.PlayState + " score " + dc.Score + " coins " + dc.CoinsCurLevel + " kills " + dc.Kills + " hp " + dc.PlayerCurrentHP + " weapon " + dc.WeaponLevel + " lv " + AttributeManager.getInstance().getLevel() + " player " + sc.getCurrentPlayer().name + at(sc.getCurrentPlayer())
				+ (sc.RushFactor != 1f ? " speed x" + sc.RushFactor : "") + (ResidentPrefabs.getInstance().HUD_BOSS_WARNING.activeSelf ? " [BOSS WARNING]" : "")
				+ (ResidentPrefabs.getInstance().CHALLENGE_RESULT_LEVEL_UP_EFFECT.isPlaying ? " [LEVEL UP]" : ""));
			// EnemyGroup objects are also found as Enemy, so they are filtered out of the list.
			var enemies = UnityEngine.Object.FindObjectsOfType<Enemy>().Where(e => !(e is EnemyGroup)).ToList();
			Console.WriteLine("enemies " + enemies.Count + ": " + string.Join(", ", enemies.Select(e => e.GetType().Name + at(e.transform) + " hp " + e.getCurHP())));
			Console.WriteLine("bullets: enemy " + UnityEngine.Object.FindObjectsOfType<BulletEnemy>().Length + " player " + UnityEngine.Object.FindObjectsOfType<BulletPlayer>().Length
				+ " meteorites " + UnityEngine.Object.FindObjectsOfType<Enemy_MeteoriteL_Challenge>().Length);
			// "(Clone)" is removed from drop names. Player explosions are counted as the particle
			// systems whose names start with EXPLODE_PLAYER.
			Console.WriteLine("drops: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<BonusEntity>().Select(b => b.name.Replace("(Clone)", "") + at(b.transform)))
				+ "; explosions " + UnityEngine.Object.FindObjectsOfType<Explode>().Length
				+ " player's " + UnityEngine.Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("EXPLODE_PLAYER")));
		}
	}
}
