using System;
using System.IO;
using UnityEngine;

// Starts the game as the host does, in one files folder for the whole test run, and plays typed commands.
public static class GameSession
{
	public static readonly string FilesDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	// setUp runs on the data before the game starts.
	public static void Start(bool fresh, Action setUp = null)
	{
		Environment.SetEnvironmentVariable("GAME_FILES_DIR", FilesDir);
		if (fresh && Directory.Exists(FilesDir))
			Directory.Delete(FilesDir, true);
		// The game keeps the folder's path from its first start, as a device's folder stays.
		Directory.CreateDirectory(FilesDir);
		EngineLoop.Reset();
		if (setUp != null) setUp();
		Program.Start();
	}

	// A first start whose rookie tips have all been seen: its run goes on without stopping.
	public static void StartRun()
	{
		Start(true, () =>
		{
			foreach (TutorialData tip in ((TutorialDataList)Resources.Load("Tutorial/TutorialDataList")).Items) tip.Enable = false;
		});
	}

	// The car's health runs out on an obstacle; the wreck burns 2.5 s before the revive offer.
	public static void Crash()
	{
		CarState car = Game.Instance.Player.SelfCarState;
		car.OnReceiveDamage(car.HealthPoint, CarState.DeathTypes.ByObstacle, null);
		Run("wait 3");
	}

	// Closes the store's recommendation that a lost run shows before its result once enough miles are driven.
	public static void CloseRecommendation()
	{
		foreach (string name in new[] { "RecommendVehicle", "RecommendSkill", "RecommendBundle" })
			if (GameObject.Find(name + "(Clone)/BackButton")) Run("tap " + name + "(Clone)/BackButton", "wait 1");
	}

	public static void Run(params string[] lines)
	{
		foreach (string line in lines)
			Program.Run(line);
	}

	// What the game writes to the log while act runs.
	public static string Log(Action act)
	{
		TextWriter stdout = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			act();
		}
		finally
		{
			Console.SetOut(stdout);
		}
		return log.ToString();
	}

	public static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<SpriteText>().Text;
	}
}
