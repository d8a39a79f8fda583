// The resident objects and the scenes the code loads by index, built in code (the scenes are not written).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace GameHost
{
	public static partial class Scenes
	{
		static readonly string[] RESIDENTS = {
			"WWWMgr", "ResidentPrefabs", "AudioPlayer", "DialogMgr", "HUDListener", "Global", "TutorialMgr",
			"AdsManager", "FriendManager", "ScreenMessageMgr", "GooglePlay", "AppStore",
		};
		static readonly string[] ENGINES = {
			"2:SceneEngine_MainMenu", "8:SceneEngine_Loading", "6:SceneEngine_LevelSelection", "9:SceneEngine_ChallengeSelection",
			"10:SceneEngine_Challenge", "11:SceneEngine_ChallengeResult", "4:SceneEngine_PlayerSelection",
			"3:SceneEngine_Challenge",	// a stage (EnemySpawn): the game's enemies read the challenge engine
			"7:SceneEngine_ChallengeSelection",	// the shop: the challenge selection's consumables shop (Gamemode.SHOP)
			"12:TestScript",	// the paged-dialog test scene (no game scene loads it)
		};
		// DialogMgr field -> dialog class, where the names differ.
		static readonly Dictionary<string, string> DIALOGS = new Dictionary<string, string> { { "GEARS_SELECTION", "GearSelection" }, { "FLAG_SEL", "Flag" } };

		public static void buildResidents()
		{
			var all = new List<GameObject>();
			foreach (string n in RESIDENTS) {
				GameObject go = new GameObject(n);
				go.SetActive(false);
				Component c = go.AddComponent(Prefabs.type(n));
				if (c is DialogMgr) dialogs((DialogMgr)c);
				Prefabs.fill(c, 0);
				if (n == "ResidentPrefabs" || n == "TutorialMgr") Prefabs.nestPanels(c);	// TutorialMgr: the arrow and its tips
				if (c is ScreenMessageMgr) ((ScreenMessageMgr)c).clear();	// the message labels start hidden
				all.Add(go);
			}
			foreach (GameObject go in all) go.SetActive(true);
		}

		// One prefab per dialog field, carrying the dialog class its name gives.
		static void dialogs(DialogMgr dm)
		{
			foreach (FieldInfo f in typeof(DialogMgr).GetFields()) {
				if (!f.Name.StartsWith("DLG_") || f.FieldType != typeof(GameObject)) continue;
				string n = f.Name.Substring(4), cls;
				if (!DIALOGS.TryGetValue(n, out cls))
					cls = string.Concat(n.Split('_').Select(w => w[0] + w.Substring(1).ToLowerInvariant()));
				Type t = Prefabs.type("PopupDialog_" + cls) ?? typeof(PopupDialog);
				GameObject p = Prefabs.prefab(t.Name, t.Name);
				p.AddComponent<UIPanel>();
				f.SetValue(dm, p);
			}
		}

		public static void register()
		{
			foreach (string e in ENGINES) {
				string[] kv = e.Split(':');
				int index = int.Parse(kv[0]);
				string name = kv[1];
				Engine.RegisterScene(index, () => build(name, index));
			}
		}

		// A scene is its engine's object with everything the scene holds beneath it.
		static void build(string name, int index)
		{
			Type t = Prefabs.type(name);
			GameObject go = new GameObject(name);
			go.SetActive(false);
			Component c = go.AddComponent(t);
			SceneEngine_Play play = c as SceneEngine_Play;
			if (play != null) buildPlay(play, index == Global.SCENE_PLAY);
			Prefabs.fill(c, 0);
			SceneEngine_PlayerSelection ps = c as SceneEngine_PlayerSelection;
			if (ps != null) {	// the gears page holds the gear slots and opens with its button
				foreach (UILabel l in ps.GEAR_SLOTS) l.transform.parent = ps.GEARS_PAGE.transform;
				ps.GEARS_PAGE.SetActive(false);
			}
			if (index == Global.SCENE_PLAY) {	// the stage scene has no challenge spawner (fill made blank ones)
				foreach (EnemySpawnChallenge s in play.CHALLENGE_ENEMY_SPAWNER) s.gameObject.SetActive(false);
				play.CHALLENGE_ENEMY_SPAWNER.Clear();
			}
			go.SetActive(true);
		}
	}
}
