/*
 * Plays a run, changes the options from the pause menu, then restarts from the saved files and
 * changes them back from the main menu.
 */
using UnityEngine;
using Xunit;

// The options, from the pause menu and the main menu: sound and music, tilt or stick steering, notifications.
public class OptionsTests
{
	[Fact]
	public void ChoicesHoldThroughTheRunAreSavedAndTheHudStickFollowsTheSteering()
	{
		GameSession.Start(true);
		// Turns off the rookie tips on the loaded list after the start, so no tip stops the run's
		// commands.
		foreach (TutorialData tip in TutorialManager.Instance.TutorialDataList.Items) tip.Enable = false;
		// The first touch starts the run with the music playing; with the default tilt steering
		// the HUD has no stick.
		GameSession.Run("touch 100 100", "wait 1");
		Assert.True(BGMusic.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.Null(GameObject.Find("CombatSceneRoot/HUD/Left/CarStick"));

		// Turns sound off, switches steering to the stick and turns notifications off, then goes
		// back and resumes the run.
		GameSession.Run("tap CombatSceneRoot/HUD/Pause", "tap CombatSceneRoot/PauseMenu/Options", "tap CombatSceneRoot/OptionMenu/Sound",
			"tap CombatSceneRoot/OptionMenu/Control", "tap CombatSceneRoot/OptionMenu/Notifications", "tap CombatSceneRoot/OptionMenu/Back",
			"tap CombatSceneRoot/PauseMenu/Resume", "wait 1");

		Assert.Equal(Game.GameState.GS_Play, Game.Instance.gameState);
		Assert.False(BGMusic.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.NotNull(GameObject.Find("CombatSceneRoot/HUD/Left/CarStick"));

		// A normal start reads the same files, so the choices made above must have been saved.
		GameSession.Start(false);

		Assert.False(BGMusic.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.NotNull(GameObject.Find("CombatSceneRoot/HUD/Left/CarStick"));
		GameSession.Run("wait 1", "tap CombatSceneRoot/MainMenu/OptionBtn");
		Assert.Equal("Sound and music: off", GameSession.Text("CombatSceneRoot/OptionMenu/Sound/Text"));
		Assert.Equal("Steering: stick", GameSession.Text("CombatSceneRoot/OptionMenu/Control/Text"));
		Assert.Equal("Notifications: off", GameSession.Text("CombatSceneRoot/OptionMenu/Notifications/Text"));

		// Choices made from the main menu take effect at once: the music plays again and the stick
		// leaves the HUD.
		GameSession.Run("tap CombatSceneRoot/OptionMenu/Sound", "tap CombatSceneRoot/OptionMenu/Control");

		Assert.True(BGMusic.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.Null(GameObject.Find("CombatSceneRoot/HUD/Left/CarStick"));
		Assert.Equal("Sound and music: on", GameSession.Text("CombatSceneRoot/OptionMenu/Sound/Text"));
	}
}
