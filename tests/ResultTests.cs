/*
 * Plays whole runs to a loss through GameSession's scripted taps and waits, then checks the result
 * menu against the player profile. The first test crashes a run and declines the revive. It
 * compares the menu's distance, best and gold texts and its power-up badge with BestMile and the
 * coins above 150. It then replays, goes back to the main menu and starts the game again to see
 * that the best distance and coins were kept. The second test adds stars during a run and checks
 * that the car-unlock panel comes before the lose state.
 */
using UnityEngine;
using Xunit;

// The result of a lost run: what it shows and keeps, and where its buttons go.
public class ResultTests
{
	[Fact]
	public void TheResultShowsAndKeepsTheRunsDistanceAndGoldThenRetryStartsANewRunAndTheMenuButtonGoesBack()
	{
		GameSession.StartRun();
		GameSession.Run("wait 2");
		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		GameSession.CloseRecommendation();

		CarState car = Game.Instance.Player.SelfCarState;
		PlayerProfile profile = Game.Instance.PlayerProfile;
		float miles = profile.PlayerAchievement.BestMile;
		// Gold earned is the coins above 150, the amount the revive tests find at the start of a
		// run.
		int gold = profile.CurrentCurrency - 150;
		Assert.True(miles > 0.1f);
		// A lower bound: the rounded level rate per metre times the miles in metres (1609.344 a
		// mile). For example, 0.5 miles at 0.1 a metre gives 80. Any other gold the run collects
		// still passes.
		Assert.True(gold >= Mathf.RoundToInt(Game.Instance.GetCurLevelData().RewardSCPerMetre * miles * 1609.344f));
		// F2 keeps two decimals, so 1.234 reads 1.23. The first run's distance is also its best.
		Assert.Equal("You drove " + miles.ToString("F2") + " miles!", GameSession.Text("CombatSceneRoot/ResultMenu/ReachMileText"));
		Assert.Equal("Best: " + miles.ToString("F2") + " miles", GameSession.Text("CombatSceneRoot/ResultMenu/BestMileText"));
		// N0 shows no decimals and groups thousands by the current culture, so 1234 can read
		// 1,234.
		Assert.Equal("< " + gold.ToString("N0"), GameSession.Text("CombatSceneRoot/ResultMenu/GetGoldText"));
		SpriteText badge = GameObject.Find("CombatSceneRoot/ResultMenu/ValidPowerUpItemNumber").GetComponent<SpriteText>();
		Assert.False(badge.IsHidden());
		Assert.True(int.Parse(badge.Text) > 0);

		// With no coins nothing is affordable: the badge goes when the menu shows again.
		profile.SetCurrency(0);
		// Leaving the menu for the missions and closing them shows the result menu again, which
		// recounts the badge.
		GameSession.Run("tap CombatSceneRoot/ResultMenu/Missions", "tap CombatSceneRoot/Tasks/All/Close");
		Assert.True(badge.IsHidden());
		// Puts the coins back so the later comparison with 150 + gold still holds.
		profile.SetCurrency(150 + gold);

		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 4");
		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);
		// Only a few seconds into the replay, the new run's distance is below the first run's.
		Assert.True(car.GetMiles < miles);
		Assert.Equal(car.MaxHP, car.HealthPoint);
		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		GameSession.CloseRecommendation();
		Assert.True(car.GetMiles < miles);
		// The shorter second run leaves the best text at the first run's distance.
		Assert.Equal("Best: " + miles.ToString("F2") + " miles", GameSession.Text("CombatSceneRoot/ResultMenu/BestMileText"));
		int coins = profile.CurrentCurrency;
		// The second run's pay is added on top of the restored coins.
		Assert.True(coins > 150 + gold);

		GameSession.Run("tap CombatSceneRoot/ResultMenu/MainMenu", "wait 1");
		Assert.Equal(Game.GameState.GS_MainMenu, Game.Instance.gameState);
		Assert.False(InGameMenuController.Instance.IsOpeningResultMenu);

		// Starting the game again reads the profile back, so these values must have been kept.
		GameSession.Start(false);
		Assert.Equal(miles, Game.Instance.PlayerProfile.PlayerAchievement.BestMile);
		Assert.Equal(coins, Game.Instance.PlayerProfile.CurrentCurrency);
	}

	[Fact]
	public void StarsGainedSinceTheLastRunUnlockACarShownBeforeTheResult()
	{
		GameSession.StartRun();
		PlayerProfile profile = Game.Instance.PlayerProfile;
		// The stars are added mid-run; the unlock is checked only once the run is lost.
		profile.AddStar(6);
		GameSession.Run("wait 2");
		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");

		Assert.Equal(1, profile.PlayerInventory.GetItemAmount(Game.Instance.ItemDatabase["car02"]));
		Assert.True(StoreController.Instance._newUnlockPanelController.IsMenuOpen);
		GameSession.Run("tap CombatSceneRoot/Store/NewUnlock/OK", "wait 1");
		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		// _lastChangeStar holds exactly the six stars added since the last run.
		Assert.Equal(6, profile.PlayerAchievement._lastChangeStar);
	}
}
