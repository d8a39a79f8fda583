// Boots the game as the host does (stand-in server, residents, main menu) and drives it with the host's commands.
using System;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	readonly GameServer.StandInServer m_server = new GameServer.StandInServer();
	static bool s_registered;

	// Starts at the main menu and lets it sign up (first run) and sign in; userId: the id a former run saved.
	public Game(string platform = "Android", string userId = null)
	{
		Engine.Reset();
		AttributeManager.getInstance().deserializeData("{}");	// as at a program's start: none until a sign-in sends them
		m_server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", m_server.Url);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs_" + Guid.NewGuid().ToString("N") + ".txt"));
		Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), platform);
		if (userId != null) PlayerPrefs.SetString("userid", userId);
		if (!s_registered) { Scenes.register(); s_registered = true; }
		Scenes.buildResidents();
		Application.LoadLevelAdditive(Global.SCENE_MAIN_MENU);
		Run("frames 30");
	}

	// Runs host commands, one a line, and returns what they printed.
	public string Run(params string[] lines)
	{
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { foreach (var l in lines) Commands.run(l); }
		finally { Console.SetOut(old); }
		return w.ToString();
	}

	public string Show() { return Run("show"); }

	public void Dispose()
	{
		Engine.Reset();
		m_server.Stop();
	}
}
