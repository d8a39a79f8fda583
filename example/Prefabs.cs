// What the scenes' and prefabs' serialized fields would hold, filled in code by one helper (reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static class Prefabs
	{
		static readonly Assembly GAME = typeof(Global).Assembly;
		const int MAX_DEPTH = 3;

		// Lengths the code indexes, by class name or field-name prefix (first match); else 4.
		static readonly string[] LENGTHS = {
			"CLICK_TIPS:6", "PopupDialog_GearFuse:7", "HUD_DAILY_CHECKIN_:7", "HUD_ADS_REWARD_:5", "HUD_AD_REWARD_:5", "PAYMENT_:6",
			"VOICES_:6", "BULLETS:12", "MESSAGES:3", "LABEL_ATTRIBUTES:5",
		};

		// Fields that name a prefab (a template the code spawns or copies), not a part of the object:
		// field name -> component class [, tag].
		static readonly Dictionary<string, string> TEMPLATES = new Dictionary<string, string> {
			{ "BULLET", "BulletEnemy,EnemyBullet" }, { "BULLET_2", "BulletEnemy,EnemyBullet" }, { "BULLETS", "BulletPlayer,PlayerBullet" },
			{ "PLAYER_BULLET_B", "BulletPlayer,PlayerBullet" }, { "EXPLODE", "tk2dSpriteAnimator+Explode" }, { "EXPLODE_ENEMY", "tk2dSpriteAnimator+Explode" }, { "EXPLODE_BOSS", "tk2dSpriteAnimator+Explode" },
			{ "EXPLODE_PLAYER", "ParticleSystem+PSRecycler" }, { "EXPLODE_PLAYER_REVIVE", "ParticleSystem+PSRecycler" }, { "HP_INDICATOR", "tk2dTextMesh" },
			{ "ENEMY_HP", "EnemyHP" }, { "BOSS_HP", "EnemyHP" }, { "BONUS_COIN", "BonusEntity_Score,BonusEntity" },
			{ "BONUS_GEM_RED", "BonusEntity_Score,GemRed" }, { "BONUS_GEM_GREEN", "BonusEntity_Score,GemGreen" }, { "BONUS_GEM_BLUE", "BonusEntity_Score,GemBlue" },
			{ "POWERUP_DOUBLE_COINS", "BonusEntity_DoubleCoins,BonusEntity" }, { "POWERUP_DOUBLE_SCORE", "BonusEntity_DoubleScore,BonusEntity" },
			{ "POWERUP_FIREBALL", "BonusEntity_Fireball,BonusEntity" }, { "POWERUP_LIGHTNING", "BonusEntity_Lightning,BonusEntity" },
			{ "POWERUP_MAGNET", "BonusEntity_Magnet,BonusEntity" }, { "POWERUP_POWER_STAR", "BonusEntity_PowerStar,BonusEntity" },
			{ "POWERUP_RUSH", "BonusEntity_Rush,BonusEntity" }, { "POWERUP_SPECIAL_ITEM", "BonusEntity_SpecialItem,BonusEntity" },
			{ "HUD_CONSUMABLE_LIST_ITEM", "ConsumableListItem" }, { "GEAR_LIST_ITEM", "UIDragScrollView+GearSelectionListItem" },
		};

		// What a part carries besides the field's own type, by field name (first match: exact, then contained).
		static readonly string[] PARTS = {
			"HUD_DAILY_CHECKIN_BUTTON:UISprite+UIButton+BoxCollider+TweenScale", "BUTTON:UISprite+UIButton+BoxCollider",
			"GRID:UIGrid+UIScrollView", "SCROLLVIEW:UIGrid+UIScrollView", "SCROLL_VIEW:UIGrid+UIScrollView", "SV_CONTENT:UIGrid",
			"HUD_PAYMENT_FAILED:TweenAlpha", "HUD_PAYMENT_SUCCEEDED:TweenAlpha", "MESSAGES:TweenAlpha+TweenPosition",
		};

		static Transform s_holder;
		// Prefabs live under an inactive holder: active themselves (so copies are), asleep until copied.
		public static Transform holder {
			get {
				if (s_holder == null) {
					GameObject g = new GameObject("[prefabs]");
					g.SetActive(false);
					s_holder = g.transform;
				}
				return s_holder;
			}
		}

		public static Type type(string name)
		{
			return GAME.GetType(name, false, true) ?? typeof(GameObject).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
		}

		public static GameObject child(string name, Transform parent, bool active = true)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent;
			if (!active) go.SetActive(false);
			return go;
		}

		// A prefab: its components ("A+B") with their fields, a box collider when it collides, the tag the code checks.
		public static GameObject prefab(string name, string components, string tag = null, bool box = false)
		{
			GameObject go = child(name, holder);
			if (tag != null) go.tag = tag;
			if (box) go.AddComponent<BoxCollider>().size = Vector3.one;
			foreach (string n in components.Split('+')) {
				Type t = type(n);
				if (t != null) fill(go.AddComponent(t), 0);
			}
			cells(go);
			return go;
		}

		// A row's cells, each named by the index its click reads ("0".."3"), holding that cell's parts
		// (BagRowListItem: ROOT_FRAME1 with FRAME1, NAME1, GEMS1_0 ...; GemRowListItem: CELLS_0 with FRAMES_0 ...).
		static void cells(GameObject go)
		{
			string cell = go.GetComponent(type("BagRowListItem")) != null ? "ROOT_FRAME" : go.GetComponent(type("GemRowListItem")) != null ? "CELLS_" : null;
			if (cell == null) return;
			int first = cell.EndsWith("_") ? 0 : 1;
			var kids = new List<Transform>();
			for (int i = 0; i < go.transform.childCount; i++) kids.Add(go.transform.GetChild(i));
			for (int k = 0; k < 4; k++) {
				Transform c = kids.First(t => t.name == cell + (k + first));
				foreach (Transform t in kids)
					if (t != c && System.Text.RegularExpressions.Regex.IsMatch(t.name, "^[A-Z_]*?" + (k + first) + "(_\\d+)?$")) t.parent = c;
				c.name = k.ToString();
			}
		}

		static int length(Component owner, string field)
		{
			foreach (string e in LENGTHS) {
				string[] kv = e.Split(':');
				if (kv[0] == owner.GetType().Name || field == kv[0] || (kv[0].EndsWith("_") && field.StartsWith(kv[0])))
					return int.Parse(kv[1]);
			}
			return 4;
		}

		static bool unity(Type t) { return typeof(UnityEngine.Object).IsAssignableFrom(t); }

		static Type concrete(Type t)
		{
			if (!t.IsAbstract) return t;
			return GAME.GetTypes().Concat(t.Assembly.GetTypes()).FirstOrDefault(x => !x.IsAbstract && t.IsAssignableFrom(x));
		}

		static IEnumerable<FieldInfo> serialized(Type t)
		{
			for (; t != null && t.Assembly == GAME; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						yield return f;
		}

		// Gives each empty Unity-typed field of a game script a child named after the field carrying
		// the needed component (a prefab for the TEMPLATES names); arrays and lists get their length.
		public static void fill(Component c, int depth)
		{
			foreach (FieldInfo f in serialized(c.GetType())) {
				object v = f.GetValue(c);
				if (v is IList ? ((IList)v).Count > 0 : v != null && !(v is UnityEngine.Object && (UnityEngine.Object)v == null)) continue;
				object nv = make(f.FieldType, f.Name, c, depth);
				if (nv != null) f.SetValue(c, nv);
			}
		}

		static object make(Type t, string name, Component owner, int depth)
		{
			Type et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
			if (et == null) return make1(t, name, name, owner, depth);
			if (!unity(et)) return null;
			int n = length(owner, name);
			IList list = t.IsArray ? (IList)Array.CreateInstance(et, n) : (IList)Activator.CreateInstance(t);
			for (int i = 0; i < n; i++) {
				object e = make1(et, name + "_" + i, name, owner, depth);
				if (t.IsArray) list[i] = e; else list.Add(e);
			}
			return list;
		}

		static object make1(Type t, string name, string field, Component owner, int depth)
		{
			string tpl;
			if (TEMPLATES.TryGetValue(field, out tpl) || field.EndsWith("LIST_ITEM") && t.Name != "MailViewListItem" && (tpl = "UIDragScrollView+" + t.Name) != null) {
				string[] kt = tpl.Split(',');
				GameObject p = prefab(name, kt[0], kt.Length > 1 ? kt[1] : null, kt.Length > 1);
				if (kt[0] == "BulletPlayer") child("1", p.transform).AddComponent(concrete(typeof(Renderer)));
				return pick(p, t);
			}
			if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return unity(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(t) : null;
			GameObject go = child(name, owner.transform);
			string parts = PARTS.Select(e => e.Split(':')).Where(kv => field == kv[0] || field.Contains(kv[0])).Select(kv => kv[1]).FirstOrDefault();
			if (parts != null)
				foreach (string n in parts.Split('+')) if (go.GetComponent(type(n)) == null) go.AddComponent(type(n));
			if (t == typeof(GameObject)) return go;
			if (t == typeof(Transform)) return go.transform;
			Type ct = concrete(t);
			if (ct == null) return null;
			Component comp = go.GetComponent(ct) ?? go.AddComponent(ct);
			if (ct.Assembly == GAME && depth < MAX_DEPTH) fill(comp, depth + 1);
			return comp;
		}

		static object pick(GameObject go, Type t)
		{
			if (t == typeof(GameObject)) return go;
			return go.GetComponent(t) ?? (t == typeof(Transform) ? go.transform : go.AddComponent(concrete(t)));
		}

		// Resident HUD panels start hidden, and each of their parts sits in the panel its name belongs to
		// (ALERT_TITLE in HUD_ALERT_DIALOG, DIAMOND2COIN_LABEL_USE in HUD_DIAMOND2COIN, the ad rows in HUD_DAILY_CHECKIN ...)
		// or, where the name does not tell, the panel the code hides it through (inside).
		public static void nestPanels(Component c)
		{
			Func<string, string> strip = n => n.StartsWith("HUD_") ? n.Substring(4) : n;
			var named = new Dictionary<string, string> { { "HUD_FRIEND_SEARCH_ROOT", "FRIEND" }, { "PLAY_BOSS_WARNING_ROOT", "PLAY" } };
			var inside = new Dictionary<string, string> {
				{ "HUD_TUTORIAL_TIPS_CONSUMABLE_ITEM", "HUD_TUTORIAL_TIPS_CI" }, { "LEVEL_SELECTION_ENERGY_CD", "LEVEL_SELECTION_ENERGY_CD_FRAME" },
				{ "HUD_DIAMOND2COIN_LOWER_PANEL", "HUD_DIAMOND2COIN" }, { "DIAMOND2COIN_LABEL_DIAMOND_NUM_LOWER", "HUD_DIAMOND2COIN_LOWER_PANEL" },
				{ "DIAMOND2COIN_LABEL_COIN_NUM_LOWER", "HUD_DIAMOND2COIN_LOWER_PANEL" },
			};
			Func<string, string> key = n => {
				if (named.ContainsKey(n)) return named[n];
				n = strip(n);
				foreach (string s in new[] { "_DIALOG", "_ROOT" }) if (n.EndsWith(s)) n = n.Substring(0, n.Length - s.Length);
				return n;
			};
			var panels = serialized(c.GetType()).Where(f => f.FieldType == typeof(GameObject)).Select(f => (GameObject)f.GetValue(c)).Where(g => g != null).ToList();
			var kids = new List<Transform>();
			for (int i = 0; i < c.transform.childCount; i++) kids.Add(c.transform.GetChild(i));
			var hidden = new HashSet<GameObject>();
			foreach (FieldInfo f in serialized(c.GetType())) {
				object v = f.GetValue(c);
				if (v is GameObject) hidden.Add((GameObject)v);
				else if (v is IEnumerable<GameObject>) hidden.UnionWith((IEnumerable<GameObject>)v);
			}
			foreach (Transform k in kids) {
				if (hidden.Contains(k.gameObject)) k.gameObject.SetActive(false);
				if (inside.ContainsKey(k.name)) { k.parent = panels.First(p => p.name == inside[k.name]).transform; continue; }
				if (panels.Contains(k.gameObject) && k.name.StartsWith("HUD_")) continue;
				string kn = strip(k.name).StartsWith("AD") ? "DAILY_CHECKIN_" + strip(k.name) : strip(k.name);
				GameObject best = panels.Where(p => p != k.gameObject && (kn == key(p.name) || kn.StartsWith(key(p.name) + "_") && key(p.name).Length < key(k.name).Length))
					.OrderByDescending(p => key(p.name).Length).FirstOrDefault();
				if (best != null) k.parent = best.transform;
			}
		}
	}
}
