using System.Linq;
using UnityEngine;
using Xunit;

// The loading screen: while "combatScene" loads it shows the progress and a tip, and it goes once the scene is in.
public class LoadingScreenTests
{
	[Fact]
	public void LoadingTheCombatSceneShowsProgressAndATip()
	{
		string log = GameSession.Log(() => GameSession.Start(true));
		string[] lines = log.Substring(log.IndexOf("[scene combatScene]")).Split('\n');
		string shown = string.Join("\n", lines.Skip(1).TakeWhile(line => line.StartsWith("text ") || line.StartsWith("panel ")));

		Assert.Contains("text Download/Bg/LoadingPercent: 0%", shown);
		Assert.Contains(TipManager.Instance._tips, tip => shown.Contains("text Download/Bg/Tip: " + tip.Text));
		Assert.DoesNotContain("STR_", shown);
		Assert.Null(GameObject.Find("Download"));
	}
}
