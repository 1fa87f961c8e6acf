/*
 * Crashes runs and works the revive menu through GameSession to check its countdown, its two ways
 * to pay, and when it gives way to the result. The helpers read the profile and the count of owned
 * Revive items from Game.Instance on each use, so they follow whatever run is current. The first
 * test revives with coins, then sees a second crash in the same run skip the offer, a new run's
 * offer run out, and Cancel lead to the result. The second test pays with an owned item, then
 * tries coins below the price, then pays with enough.
 */
using UnityEngine;
using Xunit;

// The revive offer when the car's health runs out: its countdown, reviving, and the way to the result.
public class ReviveTests
{
	static PlayerProfile Profile { get { return Game.Instance.PlayerProfile; } }

	static int Revives { get { return Profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["Revive"]); } }

	static bool Shown(string path)
	{
		// GameObject.Find returns only active objects, so a hidden menu counts as not shown, just
		// like a destroyed one.
		return GameObject.Find(path) != null;
	}

	[Fact]
	public void TheOfferCountsDownRevivingContinuesTheRunAndDecliningOrTheEndOfTheCountLeadsToTheResult()
	{
		GameSession.StartRun();
		GameSession.Crash();

		Assert.Equal(Game.GameState.GS_Revive, Game.Instance.gameState);
		// The count starts at 5 and drops by one each second.
		Assert.Equal("5", GameSession.Text("CombatSceneRoot/ReviveMenu/CountdownNumber"));
		GameSession.Run("wait 1");
		Assert.Equal("4", GameSession.Text("CombatSceneRoot/ReviveMenu/CountdownNumber"));

		GameSession.Run("tap CombatSceneRoot/ReviveMenu/UseMoney/Revive", "wait 1");
		CarState car = Game.Instance.Player.SelfCarState;
		// Distance is read after the revive; the later reading must be larger, which shows the car
		// moves again.
		float miles = car.GetMiles;
		GameSession.Run("wait 1");
		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);
		Assert.Equal(car.MaxHP, car.HealthPoint);
		Assert.True(car.GetMiles > miles);
		// The coins fell from 150 to 100, so the first coin revive costs 50, the price the second
		// test reads as "< 50".
		Assert.Equal(100, Profile.CurrentCurrency);
		Assert.False(Shown("CombatSceneRoot/ReviveMenu"));

		// One offer a run: the next crash goes straight to the result.
		GameSession.Run("wait 4");
		GameSession.Crash();
		GameSession.CloseRecommendation();
		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		Assert.False(Shown("CombatSceneRoot/ReviveMenu"));

		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 2");
		GameSession.Crash();
		Assert.Equal(Game.GameState.GS_Revive, Game.Instance.gameState);
		// Six seconds outlast the five-second count, so the offer ends by itself.
		GameSession.Run("wait 6");
		GameSession.CloseRecommendation();
		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		Assert.True(Shown("CombatSceneRoot/ResultMenu"));

		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 2");
		GameSession.Crash();
		// Cancel declines at once instead of waiting out the count.
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		GameSession.CloseRecommendation();
		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		Assert.True(Shown("CombatSceneRoot/ResultMenu"));
	}

	// An owned revive item goes first and costs no coins; without one the price is the revive index's step of the cost
	// list (a coin revive raises the index), and short coins keep the offer open, its count held and no revive counted.
	[Fact]
	public void ARevivePaysWithAnOwnedItemFirstElseWithCoinsByTheReviveIndex()
	{
		GameSession.StartRun();
		Profile.PlayerInventory.AddItem(Game.Instance.ItemDatabase["Revive"]);
		GameSession.Crash();

		// With an item owned, only the item button shows, and its count reads x 1.
		Assert.True(Shown("CombatSceneRoot/ReviveMenu/UseSkill/Revive"));
		Assert.False(Shown("CombatSceneRoot/ReviveMenu/UseMoney/Revive"));
		Assert.Equal("x 1", GameSession.Text("CombatSceneRoot/ReviveMenu/UseSkill/Count"));
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/UseSkill/Revive", "wait 1");
		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);
		Assert.Equal(0, Revives);
		Assert.Equal(150, Profile.CurrentCurrency);
		// The item revive leaves ReviveTimes at 0, so the next coin price does not rise.
		Assert.Equal(0, Game.Instance.ReviveTimes);

		GameSession.Run("wait 4");
		GameSession.Crash();
		GameSession.CloseRecommendation();
		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 2");
		// 40 coins is ten short of the 50 price shown below.
		Profile.SetCurrency(40);
		GameSession.Crash();
		Assert.False(Shown("CombatSceneRoot/ReviveMenu/UseSkill/Revive"));
		Assert.Equal("< 50", GameSession.Text("CombatSceneRoot/ReviveMenu/UseMoney/Cost"));
		int made = TaskManager.Instance.ReviveMade;
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/UseMoney/Revive", "wait 2");
		// Instantiate names a prefab copy with "(Clone)", so this finds the popup raised by the
		// failed payment.
		Assert.True(Shown("Popup(Clone)"));
		Assert.Equal(Game.GameState.GS_Revive, Game.Instance.gameState);
		Assert.Equal(40, Profile.CurrentCurrency);
		Assert.Equal("5", GameSession.Text("CombatSceneRoot/ReviveMenu/CountdownNumber"));
		Assert.Equal(made, TaskManager.Instance.ReviveMade);
		// Taps the popup's One button before raising the coins and paying again.
		GameSession.Run("tap Popup(Clone)/One");
		Profile.SetCurrency(150);
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/UseMoney/Revive", "wait 1");
		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);
		// 150 - 50 = 100: with ReviveTimes still 0 when paying, the price is the first step of the
		// list.
		Assert.Equal(100, Profile.CurrentCurrency);
		Assert.Equal(1, Game.Instance.ReviveTimes);
		Assert.Equal(made + 1, TaskManager.Instance.ReviveMade);
	}
}
