// The play scenes (10: challenge, 3: stage): bounds, camera, the two players, the pools and the spawners,
// whose groups hold the game's enemy classes, bosses included.
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		// Bounds around the player's fixed line (Player.locate keeps it at y -27).
		static Transform point(string name, Transform parent, float x, float y)
		{
			// Creates a child with this name under parent and places it at world position (x, y,
			// 0).
			Transform t = Prefabs.child(name, parent).transform;
			t.position = new Vector3(x, y, 0f);
			return t;
		}

		/// <summary>
		/// Builds a play scene's objects under sc's own transform. With stage true it adds the
		/// shared parts and then the stage spawner; otherwise it adds the bosses and the challenge
		/// spawners.
		/// </summary>
		static void buildPlay(SceneEngine_Play sc, bool stage)
		{
			Transform r = sc.transform;
			// The screen runs from x -12 to 12 and from y 30 to -32. The player spawns at (0, -27)
			// and enemies rally at (0, 15).
			sc.SCREEN_LEFT_TOP = point("SCREEN_LEFT_TOP", r, -12f, 30f);
			sc.SCREEN_RIGHT_BOTTOM = point("SCREEN_RIGHT_BOTTOM", r, 12f, -32f);
			sc.PLAYER_SPAWN_POINT = point("PLAYER_SPAWN_POINT", r, 0f, -27f);
			sc.ENEMY_RALLY_POINT = point("ENEMY_RALLY_POINT", r, 0f, 15f);
			SceneEngine_Challenge ch = sc as SceneEngine_Challenge;
			if (ch != null) {
				// The meteorite spawn at y 36 lies above the top bound of 30; its warning point at
				// 28 lies just inside it.
				ch.METEORITE_SPAWN_POINT = point("METEORITE_SPAWN_POINT", r, 0f, 36f);
				ch.METEORITE_WARNING_POINT = point("METEORITE_WARNING_POINT", r, 0f, 28f);
			}
			Camera cam = Prefabs.child("Camera", r).AddComponent<Camera>();
			cam.transform.position = new Vector3(0f, 0f, -10f);
			sc.PLAYERS = new Player[] { player(typeof(PlayerA), r, cam), player(typeof(PlayerB), r, cam) };
			// Both players are built, but only the one at index PlayerType stays active: 0 keeps
			// PlayerA, 1 keeps PlayerB.
			for (int i = 0; i < sc.PLAYERS.Length; i++) sc.PLAYERS[i].gameObject.SetActive(i == GameDataCenter.getInstance().PlayerType);
			foreach (string p in new[] { "Enemy", "EnemyWeapon", "PlayerWeapon", "Effect", "BonusEntity" })
				PoolManager.Pools[p].transform.parent = r;
			// Both lists are created before the stage branch, so a stage scene has them empty.
			sc.SHUFFLED_BOSSES = new List<Transform>();
			sc.CHALLENGE_ENEMY_SPAWNER = new List<EnemySpawnChallenge>();
			// The scrolling background, its texture, the fireworks and the message bar.
			Prefabs.child("BACKGROUND", r).AddComponent<BackgroundCtrl>();
			Prefabs.child("BG_TEXTURE", r).AddComponent<UITexture>().gameObject.AddComponent<ScrollingBG>();
			Prefabs.child("FIREWORKS", r).AddComponent<ParticleSystem>().gameObject.AddComponent<Fireworks>();
			GameObject bar = Prefabs.child("MESSAGE_BAR", r);
			bar.AddComponent<UILabel>().text = "Welcome, pilot!";
			bar.AddComponent<ScrollMessageBar>();
			if (stage) { stageSpawner(r); return; }

			string[] bossMeshes = { "Bat_Boss", "Lizard", "Dragon01" };
			for (int i = 0; i < bossMeshes.Length; i++)
				sc.SHUFFLED_BOSSES.Add(group("Boss" + i, false, enemy("Enemy_AirshipB", bossMeshes[i], 0f, e => { e.ELEMENT_TYPE = i - 1; e.SHOW_HP = true; e.SCORE = 500; })));
			// Phase by phase the groups bring more of the shooting kinds.
			string[][] phases = {
				new[] { "Enemy", "Enemy", "Enemy_SingleAttack" },
				new[] { "Enemy_SingleAttack", "Enemy_SA_Potshoot", "Enemy_SA_Spiral" },
				new[] { "Enemy_SA_Potshoot", "Enemy_SA_Spiral", "Enemy_SA_Barrage" },
			};
			for (int p = 0; p < phases.Length; p++) {
				// Only the first phase's spawner passes true as child()'s third argument.
				EnemySpawnChallenge sp = Prefabs.child("CHALLENGE_ENEMY_SPAWNER_" + p, r, p == 0).AddComponent<EnemySpawnChallenge>();
				sp.GROUP = new List<Transform>();
				for (int g = 0; g < phases[p].Length; g++) {
					var kids = new List<Transform>();
					// Group g gets 5 - g enemies, so each phase's three groups hold 5, 4 and 3.
					for (int k = 0; k < 5 - g; k++) kids.Add(enemy(phases[p][g], "Bat_white", 0f, e => e.SCORE = 10));
					sp.GROUP.Add(group("Wave" + p + "_" + g, false, kids.ToArray()));
				}
				var rocks = new List<Transform>();
				// Three meteorites at y 0, 3 and 6 make up the phase's meteorite group.
				for (int k = 0; k < 3; k++) rocks.Add(meteorite(k * 3f));
				sp.GROUP.Add(group("Meteorites" + p, true, rocks.ToArray()));
				// Phase p reuses boss p mod 3, the same transform that sits in SHUFFLED_BOSSES.
				// Each spawner's GROUP ends up as three waves, then the meteorites, then the boss.
				sp.GROUP.Add(sc.SHUFFLED_BOSSES[p % sc.SHUFFLED_BOSSES.Count]);
				sc.CHALLENGE_ENEMY_SPAWNER.Add(sp);
			}
		}

		// The stage scene (3): one EnemySpawn whose track-based enemies fly a curve through TRACK's points,
		// then the boss after the boss warning; the boss gone, the stage is clear.
		static void stageSpawner(Transform r)
		{
			Transform track = Prefabs.child("TRACK", r).transform;
			// Read as x, y pairs: P0 (-10, 25), P1 (8, 5), P2 (-8, -10), P3 (0, -40).
			float[] xy = { -10f, 25f, 8f, 5f, -8f, -10f, 0f, -40f };
			for (int i = 0; i < xy.Length; i += 2) point("P" + i / 2, track, xy[i], xy[i + 1]);
			// The casts need a track-based class, which is why Enemy_Trace gets an empty setup
			// instead.
			Action<Enemy> onTrack = e => { ((Enemy_TrackBased)e).TRACK = track; ((Enemy_TrackBased)e).TB_TIME_BASED = true; ((Enemy_TrackBased)e).TB_TRACK_DURATION = 4f; };
			EnemySpawn sp = Prefabs.child("STAGE_ENEMY_SPAWNER", r).AddComponent<EnemySpawn>();
			sp.BOSS_WARNING_TIME = 3f;
			sp.GROUP = new List<Transform> {
				group("Track0", false, enemy("Enemy_TrackBased", "Bat_white", 0f, onTrack), enemy("Enemy_TB_Shooter", "Bat_white", 0f, onTrack)),
				group("Track1", false, enemy("Enemy_TrackBased_LoopedShoot", "Bat_white", 0f, onTrack), enemy("Enemy_TrackBased_LS_Rake", "Bat_white", 0f, onTrack), enemy("Enemy_Trace", "Bat_white", 0f, e => { })),
				group("Boss", false, enemy("Enemy_AirshipB", "Dragon01", 0f, e => { e.SHOW_HP = true; e.SCORE = 500; })),
			};
		}

		static Player player(Type t, Transform parent, Camera cam)
		{
			// Named after the class, tagged Player, and given a collider 20 deep along z.
			GameObject go = Prefabs.child(t.Name, parent);
			go.tag = "Player";
			go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 20f);
			Player p = (Player)go.AddComponent(t);
			p.CAMERA = cam;
			p.INVINCIBLE_TIME_ON_DAMAGE = 1f;
			p.INVINCIBLE_BLINK_TOGGLE_TIME = 0.1f;
			Prefabs.fill(p, 0);
			return p;
		}

		static Transform group(string name, bool meteorites, params Transform[] members)
		{
			GameObject g = Prefabs.child(name, Prefabs.holder);
			EnemyGroup eg = g.AddComponent<EnemyGroup>();
			eg.IS_CHALLENGE_MODE_METEORITE_GROUP = meteorites;
			// Only groups whose names start with "Boss" are BLOCKED_ON_ACTIVE.
			eg.BLOCKED_ON_ACTIVE = name.StartsWith("Boss");
			// Members move from the holder to sit under the group.
			foreach (Transform m in members) m.parent = g.transform;
			return g.transform;
		}

		// An enemy prefab: its class, a collider, the model child its Start looks for, its fields filled.
		static Transform enemy(string cls, string mesh, float y, Action<Enemy> setup)
		{
			GameObject go = Prefabs.child(cls, Prefabs.holder);
			go.tag = "Enemy";
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 20f);
			Prefabs.child(mesh, Prefabs.child("Model", go.transform).transform).AddComponent<SkinnedMeshRenderer>();
			go.transform.position = new Vector3(0f, y, 0f);
			Enemy e = (Enemy)go.AddComponent(Prefabs.type(cls));
			// The HP and damage defaults are set before setup, so setup can override them.
			// SA_SHOOTS is set after setup, so no setup can change a boss's shot count.
			e.MAX_HP = 10f;
			e.DAMAGE = 10f;
			setup(e);
			if (e is Enemy_AirshipB) ((Enemy_AirshipB)e).SA_SHOOTS = int.MaxValue;	// a boss fights until it is destroyed
			Enemy first;	// enemies of a kind share their bullet and explosion prefabs (one pool entry each)
			// A Unity object destroyed since it was stored compares equal to null, so such an
			// entry is replaced by the new enemy.
			if (s_firstOfKind.TryGetValue(cls, out first) && first != null) { e.BULLET = first.BULLET; e.EXPLODE = first.EXPLODE; }
			else s_firstOfKind[cls] = e;
			Prefabs.fill(e, 1);
			return go.transform;
		}
		/// <summary>
		/// Keyed by class name; entries persist across scene builds for the whole run.
		/// </summary>
		static readonly Dictionary<string, Enemy> s_firstOfKind = new Dictionary<string, Enemy>();

		static Transform meteorite(float y)
		{
			GameObject go = Prefabs.child("Enemy_MeteoriteL_Challenge", Prefabs.holder);
			// Tagged EnemyBullet rather than Enemy, and given an ExclaimMark child.
			go.tag = "EnemyBullet";
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 20f);
			Prefabs.child("ExclaimMark", go.transform);
			go.transform.position = new Vector3(0f, y, 0f);
			Prefabs.fill(go.AddComponent<Enemy_MeteoriteL_Challenge>(), 1);
			return go.transform;
		}
	}
}
