/*
 * Starts the game twice on one device: the first start, with no save, must write one, equip car01
 * with the starting weapons and enter the tutorial run, and the second must load the saved 777
 * coins and show the main menu.
 */
using UnityEngine;
using Xunit;

// The start: a new game on a fresh device, the main menu with the saved progress on the next.
public class StartTests
{
	[Fact]
	public void FirstStartSavesANewGameAndRunsTheTutorialThenTheNextStartReachesTheMenu()
	{
		GameSession.Start(true);

		PlayerProfile profile = Game.Instance.PlayerProfile;
		Assert.True(System.IO.File.Exists(Game.SaveFilePath));
		Assert.Equal("car01", profile.GetEpuippedVehicle().Id);
		Assert.NotNull(profile.PlayerInventory["weapon01"]);
		Assert.NotNull(profile.PlayerInventory["InCarWeapon_1"]);
		Assert.True(TutorialManager.Instance.IsInTutorialRun);
		Assert.NotNull(GameObject.Find("CombatSceneRoot"));

		profile.SetCurrency(777);
		Game.Instance.Save();
		// The wait runs frames after Save and before the restart reads the file.
		GameSession.Run("wait 1");

		GameSession.Start(false);

		Assert.Equal(Game.GameState.GS_MainMenu, Game.Instance.gameState);
		Assert.False(TutorialManager.Instance.IsInTutorialRun);
		Assert.Equal(777, Game.Instance.PlayerProfile.CurrentCurrency);
		Assert.Equal("car01", Game.Instance.PlayerProfile.GetEpuippedVehicle().Id);
		Assert.Equal("Play", GameSession.Text("CombatSceneRoot/MainMenu/PlayBtn/Text"));
	}
}
