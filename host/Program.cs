// The start program: it does Unity's part (scene files, player loop, input) for the game's scripts.
// Settings: GAME_DATA and GAME_PLATFORM (read by the engine), REWARD_URL (read in Scenes).
// It registers the scenes, starts in scene 0 and runs the typed commands, one a line, until the end
// of input or until the game quits; then, as Unity does on quitting, every object gets OnDestroy.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		EngineHost.LoadScene(0);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
			Commands.Run(line, Console.Out);
		EngineHost.Shutdown();
	}
}
