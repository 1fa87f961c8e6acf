using UnityEngine;
using Xunit;

// Scores: the friends' list and the result screen's leaderboard go through the game centre, which is not signed in.
public class ScoreTests
{
	[Fact]
	public void TheFriendsListAndTheResultLeaderboardAskTheGameCentreToSignIn()
	{
		string log = GameSession.Log(() => GameSession.Start(true));

		Assert.Contains("GameCenterManager.authenticateLocalPlayer", log);

		foreach (TutorialData tip in TutorialManager.Instance.TutorialDataList.Items) tip.Enable = false;
		GameSession.Run("touch 100 100", "wait 1");
		CarState car = Game.Instance.Player.SelfCarState;
		car.OnReceiveDamage(car.MaxHP, CarState.DeathTypes.ByObstacle, null);
		GameSession.Run("wait 3", "tap CombatSceneRoot/ReviveMenu/Cancel", "wait 1");
		log = GameSession.Log(() => GameSession.Run("send CombatSceneRoot/ResultMenu OnInputLeaderBord"));

		Assert.Contains("GameCenterManager.authenticateLocalPlayer", log);
		Assert.DoesNotContain("showLeaderboardToday", log);
	}
}
