// The start: registers the scenes, builds the first one, runs the frame loop and plays the typed commands from stdin.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static void Main()
	{
		Start();
		string line;
		while (!EngineLoop.HasQuit && (line = Console.ReadLine()) != null)
			Run(line);
		if (!EngineLoop.HasQuit) Application.Quit();
	}

	// Registers the scenes, builds the first one and lets it run 10 s. Each load shows the screen as it starts (the loading display).
	public static void Start()
	{
		foreach ((string name, Action build) in new (string, Action)[] { ("firstScene", FirstScene.Build), ("emptyScene", FirstScene.BuildEmpty), ("combatScene", CombatScene.Build) })
			Application.RegisterScene(name, () => { Console.WriteLine("[scene " + name + "]"); Show(); build(); });
		FirstScene.Build();
		EngineLoop.RunSeconds(10f);
	}

	// One typed command, then a few frames for the game to react.
	public static void Run(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Console.WriteLine("> " + line);
		try
		{
			Run(w);
		}
		catch (Exception e)
		{
			Console.WriteLine(e is IndexOutOfRangeException || e is FormatException ? "? commands: tap PATH [N] | send PATH METHOD [N] | back | touch X Y | swipe left|right|up|down | tilt X | wait SECONDS | screen | quit" : e is MissingMemberException ? "? " + e.Message : "Error: " + e);
		}
		EngineLoop.RunFrames(5);
	}

	static void Run(string[] w)
	{
		switch (w[0])
		{
			case "tap": (Find(w[1], w.Length > 2 ? w[2] : "1").GetComponent<UIButton>() ?? throw new MissingMemberException(w[1] + " is no button")).Tap(); break;
			case "send": Find(w[1], w.Length > 3 ? w[3] : "1").SendMessage(w[2]); break;
			case "back": Input.SetKeyUp(KeyCode.Escape); break;
			case "touch":
				Vector2 at = new Vector2(Num(w[1]), Num(w[2]));
				Touches(at, at);
				break;
			case "swipe":
				Vector2 from = new Vector2(Screen.width / 2, Screen.height / 2);
				Vector2 d = w[1] == "left" ? new Vector2(-200, 0) : w[1] == "right" ? new Vector2(200, 0) : w[1] == "up" ? new Vector2(0, 200) : w[1] == "down" ? new Vector2(0, -200) : throw new FormatException();
				Touches(from, from + d);
				break;
			case "tilt": Input.acceleration = new Vector3(0f, -Num(w[1]), -1f); break;
			case "wait": EngineLoop.RunSeconds(Num(w[1])); break;
			case "screen": Show(); break;
			case "quit": Application.Quit(); break;
			default: throw new FormatException();
		}
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// The n-th active object, in scene order, whose path ends with the typed one (cards in a list share a name).
	static GameObject Find(string path, string n)
	{
		UnityEngine.Object[] found = Array.FindAll(UnityEngine.Object.FindObjectsOfType(typeof(Transform)), t => ("/" + PathOf((Transform)t)).EndsWith("/" + path.Trim('/')));
		return found.Length >= int.Parse(n) ? ((Transform)found[int.Parse(n) - 1]).gameObject : throw new MissingMemberException("no active object " + path + " " + n);
	}

	// One finger: down at from, moved to to, lifted there; a frame each.
	static void Touches(Vector2 from, Vector2 to)
	{
		Input.SetTouches(new Touch { position = from, phase = TouchPhase.Began, tapCount = 1 });
		EngineLoop.Frame();
		Input.SetTouches(new Touch { position = to, deltaPosition = to - from, phase = TouchPhase.Moved, tapCount = 1 });
		EngineLoop.Frame();
		Input.SetTouches(new Touch { position = to, phase = TouchPhase.Ended, tapCount = 1 });
	}

	static void Show()
	{
		foreach (UIPanelBase panel in UnityEngine.Object.FindObjectsOfType(typeof(UIPanelBase)))
			Console.WriteLine("panel " + PathOf(panel.transform));
		foreach (SpriteText text in UnityEngine.Object.FindObjectsOfType(typeof(SpriteText)))
			if (!text.IsHidden() && text.Text != "") Console.WriteLine("text " + PathOf(text.transform) + ": " + text.Text);
		foreach (UIButton button in UnityEngine.Object.FindObjectsOfType(typeof(UIButton)))
			if (!button.IsHidden() && button.Text != "") Console.WriteLine("button " + PathOf(button.transform) + ": " + button.Text);
		foreach (UIProgressBar bar in UnityEngine.Object.FindObjectsOfType(typeof(UIProgressBar)))
			if (!bar.IsHidden()) Console.WriteLine("bar " + PathOf(bar.transform) + ": " + bar.Value.ToString("0.##", CultureInfo.InvariantCulture));
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
