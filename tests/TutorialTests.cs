using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rookie tutorial of a first start: its tips on their events.
public class TutorialTests
{
	static string Tip()
	{
		GameObject text = GameObject.Find("TutorialTextbox(Clone)/bg/text");
		return text == null ? null : text.GetComponent<SpriteText>().Text;
	}

	[Fact]
	public void TheRookieRunShowsEachTipOnItsEvent()
	{
		GameSession.Start(true);
		Assert.True(TutorialManager.Instance.IsInTutorialRun);

		// Each tip as the player meets it: a stopping tip waits for its answer, a tap, its button or the turn's swipe.
		List<string> seen = new List<string>();
		for (int i = 0; i < 60 && TaskManager.Instance.TurnsMade == 0; i++)
		{
			string tip = Tip();
			if (tip != null && !seen.Contains(tip)) seen.Add(tip);
			if (tip != null && tip.StartsWith("Swipe"))
			{
				Assert.True(Game.Instance.IsPause());
				GameSession.Run("touch 100 100", "wait 1");
				Assert.Equal(tip, Tip());
				GameSession.Run(tip.StartsWith("Swipe left") ? "swipe left" : "swipe right", "wait 2");
				Assert.False(Game.Instance.IsPause());
			}
			else if (GameObject.Find("TutorialButtonTip(Clone)/button"))
			{
				Assert.True(Game.Instance.IsPause());
				GameSession.Run("tap TutorialButtonTip(Clone)/button");
			}
			else if (tip != null && Game.Instance.IsPause())
			{
				float miles = Game.Instance.Player.SelfCarState.GetMiles;
				GameSession.Run("wait 1");
				Assert.Equal(miles, Game.Instance.Player.SelfCarState.GetMiles);
				GameSession.Run("touch 100 100");
			}
			GameSession.Run("wait 0.5");
		}
		Assert.Equal(1, TaskManager.Instance.TurnsMade);
		Assert.Equal("Welcome, driver! The road is full of mutants. Tap the screen to go.", seen[0]);
		Assert.Contains("Mutants ahead! Shoot them or run them over.", seen);
		Assert.Contains("A mutant is on your car! Shoot it or scrape it off on an obstacle.", seen);
		Assert.Contains("Tilt the device to steer.", seen);
		Assert.StartsWith("Swipe", seen[seen.Count - 1]);
	}

	[Fact]
	public void ATimedTipThatAPausingTipCutsIntoComesBackForItsWholeTime()
	{
		TutorialData stay = null;
		GameSession.Start(true, () =>
		{
			stay = System.Array.Find(((TutorialDataList)Resources.Load("Tutorial/TutorialDataList")).Items, t => t.Id == "stay jumper");
			stay.Enable = false;
		});
		const string tilt = "Tilt the device to steer.";
		// The welcome and first mutant tips wait for a tap.
		for (int i = 0; i < 20 && Tip() != tilt; i++)
			GameSession.Run(Game.Instance.IsPause() ? "wait 1" : "wait 0.1", "touch 100 100");
		Assert.Equal(tilt, Tip());

		// A mutant mounts the car 1 s into the tilt tip's 3 s, as the check state hands it on: its tip pauses
		// the run until its button.
		GameSession.Run("wait 1");
		TutorialManager.Instance.TriggerTutorialData = stay;
		TutorialManager.Instance.SetTutorialState(TutorialManager.Instance.StateTrigger);
		GameSession.Run("wait 3");
		Assert.True(Game.Instance.IsPause());
		GameSession.Run("tap TutorialButtonTip(Clone)/button");
		Assert.Equal(tilt, Tip());
		float back = Time.time;
		while (Tip() == tilt && Time.time < back + 5f)
			EngineLoop.Frame();
		Assert.InRange(Time.time - back, 2.7f, 3f);
	}
}
