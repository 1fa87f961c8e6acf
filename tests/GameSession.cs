using System;
using System.IO;
using UnityEngine;

// Starts the game as the host does, in one files folder for the whole test run, and plays typed commands.
public static class GameSession
{
	public static readonly string FilesDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	public static void Start(bool fresh)
	{
		Environment.SetEnvironmentVariable("GAME_FILES_DIR", FilesDir);
		if (fresh && Directory.Exists(FilesDir))
			Directory.Delete(FilesDir, true);
		EngineLoop.Reset();
		Program.Start();
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Program.Run(line);
	}

	public static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<SpriteText>().Text;
	}
}
