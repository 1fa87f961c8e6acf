/*
 * Runs a returning start, a resume and two screens, and checks each screen against the ads shown
 * just before it.
 */
using UnityEngine;
using Xunit;

// Ads and offers: the screens that ask hide the ads the network shows, and each start and resume counts a featured-app turn.
public class AdsTests
{
	[Fact]
	public void TheMainMenuAndTheMissionsHideTheirAdsAndStartsAndResumesCountFeaturedApps()
	{
		// A fresh start followed by a normal one, so the second start reuses the files the first
		// one wrote.
		GameSession.Start(true);
		GameSession.Start(false);
		int count = Game.Instance.PlayerProfile.CurrentFeaturedAppCount;
		// Only the resume is counted here, so the featured-app count must rise by exactly one.
		EngineLoop.Broadcast("OnApplicationPause", false);
		Assert.Equal(count + 1, Game.Instance.PlayerProfile.CurrentFeaturedAppCount);

		foreach (string key in new[] { "prestitial-bg", "prestitial-iap-0", "prestitial-iap-1", "prestitial-benefits" })
			AAds.Custom.Show(key);
		// Pressing back with these ads up must neither quit the game nor write an error to the
		// log.
		string log = GameSession.Log(() => GameSession.Run("wait 1", "back"));

		Assert.False(AAds.Custom.IsActive("prestitial-bg"));
		Assert.False(AAds.Custom.IsActive("prestitial-iap-0"));
		Assert.False(EngineLoop.HasQuit);
		Assert.DoesNotContain("Error", log);

		foreach (string key in new[] { "ggn_result", "ggnbadge_result", "go_vip" })
			AAds.Custom.Show(key);
		GameSession.Run("tap CombatSceneRoot/MainMenu/MissionsBtn");

		Assert.False(AAds.Custom.IsActive("ggn_result"));
		Assert.False(AAds.Custom.IsActive("go_vip"));
		Assert.Null(GameObject.Find("CombatSceneRoot/Tasks/Tapjoy"));
	}
}
