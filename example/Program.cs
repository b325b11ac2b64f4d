// The engine's host part, as a device would run the game: starts the game server stand-in on a loopback port
// and points the WWW setting at it, keeps PlayerPrefs in a file of the working folder, registers the scene
// layouts, loads the first scene and runs frames. Then each input line `ObjectName Method [argument]` is
// delivered with SendMessage to the object of that name, shown or hidden, as a tap or a plug-in's callback
// arrives; a line naming a key (Escape, the back key) holds it down for one frame. `Shop` boots as the plain
// start does, then opens the shop as the lobby would.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		using (var server = new Stubs.GameServer())
		{
			server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")))
				Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.GetFullPath("playerprefs.json"));
			Layouts.Register();
			bool openShop = args.Length > 0 && args[0] == "Shop";
			bool otherScene = args.Length > 0 && !openShop;
			// Another first scene (e.g. GameTutorial) starts with the Managers object in place, as after a boot.
			if (otherScene) Layouts.ManagersObject();
			Application.LoadLevel(otherScene ? args[0] : Layouts.FirstScene);
			EngineHost.Settle();
			if (openShop && Application.loadedLevelName != "MainTitle") EngineHost.Print("the boot did not reach the title: no shop");
			else if (openShop) { Layouts.OpenShop(); EngineHost.Settle(); }

			string line;
			while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string[] parts = line.Trim().Split(' ', 3);
				if (parts.Length == 1 && Enum.TryParse(parts[0], out KeyCode key))
				{
					EngineHost.PressKey(key);
					EngineHost.Frame();
					EngineHost.PressKey(key, false);
					EngineHost.Settle();
				}
				if (parts.Length < 2) continue;
				GameObject target = EngineHost.Named(parts[0]);
				if (target == null) EngineHost.Print("no object " + parts[0]);
				else target.SendMessage(parts[1], parts.Length > 2 ? parts[2] : null);
				EngineHost.Settle();
			}
		}
		return 0;
	}
}
