/*
 * Drives the forced update through a fresh start, then compares versions directly on the running
 * manager.
 */
using UnityEngine;
using Xunit;

// A forced update: a minimum app version above the build's shows the update popup when the game starts.
public class ForceUpdateTests
{
	/// <summary>
	/// Edits the manager prefab held by Resources, so it has to run as Start's setUp, before the
	/// game creates the manager from it.
	/// </summary>
	static void MinimumVersion(string version)
	{
		((GameObject)Resources.Load("Prefabs/Managers/ForceUpdateManager")).GetComponent<ForceUpdateManager>()._minimumAppVersion = version;
	}

	[Fact]
	public void ThePopupShowsAndItsButtonsOpenTheStoreOrQuit()
	{
		GameSession.Start(true, () => MinimumVersion("9.0"));

		Assert.True(Game.Instance.IsPause());
		Assert.Equal("Update Required", GameSession.Text("Popup(Clone)/Title"));
		// The store button logs the store address for this package and leaves the popup open; only
		// the second button quits.
		string log = GameSession.Log(() => GameSession.Run("tap Popup(Clone)/One"));
		Assert.Contains("Application.OpenURL: market://details?id=" + AJavaTools.GetPackageName(), log);
		Assert.NotNull(GameObject.Find("Popup(Clone)"));

		GameSession.Run("tap Popup(Clone)/Two", "wait 1");

		Assert.True(EngineLoop.HasQuit);
	}

	[Fact]
	public void VersionsCompareNumberByNumber()
	{
		GameSession.Start(false);
		ForceUpdateManager manager = ForceUpdateManager.Instance;
		// The build's version is set to 1.9, and each minimum below is compared against it.
		Game.Instance.BuildInfo._appVersion = "1.9";

		Assert.False(manager.NeedsUpgrade);
		manager._minimumAppVersion = "1.9";
		Assert.False(manager.NeedsUpgrade);
		// 1.10 is above 1.9 because the parts compare as numbers (10 > 9), not as text.
		manager._minimumAppVersion = "1.10";
		Assert.True(manager.NeedsUpgrade);
		manager._minimumAppVersion = "1.8.5";
		Assert.False(manager.NeedsUpgrade);
		// An extra part makes the version higher: 1.9.1 is above 1.9, while 1.8.5 stays below it.
		manager._minimumAppVersion = "1.9.1";
		Assert.True(manager.NeedsUpgrade);
	}
}
