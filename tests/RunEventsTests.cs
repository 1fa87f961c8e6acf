/*
 * Jumps a run's car along z to check the level's ambush waves and the statistics kept for each
 * run. MoveTo takes the sky's z offset into account, so the waves' distance lands on the value
 * asked, and it waits briefly for the game to react. The first test visits 50 before and 50 after
 * each wave start, leaving special mode each time. The second compares StatisticDebugInfo's
 * current values with the car and checks that a replay adds the last run to the sum.
 */
using UnityEngine;
using Xunit;

// Along a run: the level's ambush waves at their distances, and the statistics kept for each run.
public class RunEventsTests
{
	// Puts the car where the waves' distance (the car's plus the sky's offset) is the given one.
	static void MoveTo(float distance)
	{
		CarState car = Game.Instance.Player.SelfCarState;
		// With the car at 300 and an offset of 200, asking for 1000 moves it 500, so 800 + 200 =
		// 1000.
		car.transform.localPosition += new Vector3(0f, 0f, distance - SimpleSky.Instance.Offset.z - car.Distance);
		GameSession.Run("wait 0.1");
	}

	[Fact]
	public void AmbushWavesComePastTheirDistancesInOrderThenRepeatFromPastTheLastOne()
	{
		GameSession.StartRun();
		SpecialLevelMutantDispose[] waves = SpecialLevelManager.Instance.Data.MutantDispose;
		// The waves repeat after the end of the second wave, its start plus its active length.
		float repeat = waves[1].StartDistance + waves[1].ActiveLength;

		foreach (float start in new[] { waves[0].StartDistance, waves[1].StartDistance, repeat + waves[0].StartDistance })
		{
			MoveTo(start - 50f);
			Assert.False(MutantManager.Instance.IsGenerateSpecialMutant());
			MoveTo(start + 50f);
			Assert.True(MutantManager.Instance.IsGenerateSpecialMutant());
			// Leaving special mode makes the next check before a start read false again.
			MutantManager.Instance.ExitSpceialMode();
		}
	}

	[Fact]
	public void StatisticsAreKeptForTheRunAndCarriedOverOnPlayAgain()
	{
		GameSession.StartRun();
		CarState car = Game.Instance.Player.SelfCarState;
		StatisticDebugInfo stats = StatisticDebugInfo.Instance;
		// Drive time may trail the car's by up to half a second.
		Assert.InRange(stats.GetCurrent(StatisticDebugInfo.OptionTypes.DriverTime), car.DriveTime - 0.5f, car.DriveTime);
		// Distance is kept in floored hundredths of a mile: 1.237 miles gives 123, and 122 is also
		// allowed.
		Assert.InRange(stats.GetCurrent(StatisticDebugInfo.OptionTypes.Distance), Mathf.FloorToInt(car.GetMiles * 100) - 1, Mathf.FloorToInt(car.GetMiles * 100));

		GameSession.Crash();
		GameSession.Run("tap CombatSceneRoot/ReviveMenu/Cancel");
		Assert.Equal(Game.GameState.GS_Lose, Game.Instance.gameState);
		Assert.Equal(PlayerDeathType.Obstacles, StatisticsManager.Instance.DeathType);
		float run = stats.GetCurrent(StatisticDebugInfo.OptionTypes.Distance);
		Assert.True(run > 0);

		GameSession.Run("tap CombatSceneRoot/ResultMenu/PlayAgain", "wait 1");
		// The sum minus the current value is what the last run added.
		Assert.Equal(run, stats.GetSum(StatisticDebugInfo.OptionTypes.Distance) - stats.GetCurrent(StatisticDebugInfo.OptionTypes.Distance));
		// A new run's drive time starts again near zero.
		Assert.True(stats.GetCurrent(StatisticDebugInfo.OptionTypes.DriverTime) < 2f);
	}
}
