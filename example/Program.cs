// The start of the program: does the engine's part (scenes, frame loop, input) and reads commands from stdin.
using System;
using System.Linq;
using UnityEngine;

namespace GameHost
{
	static class Program
	{
		static int Main()
		{
			GameServer.StandInServer server = null;
			// When GAME_SERVER_URL is unset, a local GameServer server is started and its Url is
			// exported under that name before any scene loads.
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL"))) {
				server = new GameServer.StandInServer();
				server.Start();
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			}
			Scenes.register();
			Scenes.buildResidents();
			Application.LoadLevelAdditive(Global.SCENE_MAIN_MENU);
			string line;
			while ((line = Console.ReadLine()) != null) {
				line = line.Trim();
				// Blank lines and lines starting with "#" are skipped. "quit" ends the loop here,
				// before Commands.run sees it.
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line == "quit") break;
				Console.WriteLine("> " + line);
				try {
					Commands.run(line);
				} catch (Exception e) {
					while (e.InnerException != null) e = e.InnerException;
					Console.WriteLine("error: " + string.Join("\n", e.ToString().Split('\n').Take(3)));
				}
				if (Engine.QuitRequested) break;
			}
			// Stopped only if it was started above.
			if (server != null) server.Stop();
			return 0;
		}
	}
}
