/*
 * Feeds distances to the rate manager and reads the recorded mile back from the save file after
 * each one.
 */
using UnityEngine;
using Xunit;

// The distance check: a run past its thresholds is recorded, saved and restored, and shows the mile popup.
public class RateTests
{
	/// <summary>
	/// Saves right after the check and reads LastMile from the file, so each result is the value on
	/// disk, not only the one in memory.
	/// </summary>
	static float Check(float reachMile)
	{
		RateManager.Instance.Check(reachMile);
		Game.Instance.SaveImmediately();
		return (float)((SaveObject)SaveDocument.Load(Game.SaveFilePath).Root["RateManager"])["LastMile"];
	}

	[Fact]
	public void ARunPastTwentyMilesIsRecordedSavedAndRestored()
	{
		GameSession.Start(true);

		Assert.Equal(25f, Check(25f));

		GameSession.Start(false);

		// After the restart LastMile is still 25, and 30 is not past the next threshold, so
		// nothing changes.
		Assert.Equal(25f, Check(30f));
	}

	[Fact]
	public void ThresholdsAreTwentyThenAHundredThenEachTwoHundredMore()
	{
		GameSession.Start(true);

		// A threshold has to be exceeded: 20 records nothing, while 20.5 does.
		Assert.Equal(0f, Check(20f));
		Assert.Equal(20.5f, Check(20.5f));
		Assert.Equal(20.5f, Check(100f));
		Assert.Equal(100.5f, Check(100.5f));
		Assert.Equal(100.5f, Check(300f));
		Assert.Equal(301f, Check(301f));
		// After 100 each threshold is the last recorded mile plus 200: after 100.5 it is 300.5, so
		// 300 fails and 301 passes; after 301 it is 501, so 501 fails and 502 passes.
		Assert.Equal(301f, Check(501f));
		Assert.Equal(502f, Check(502f));
	}

	[Fact]
	public void ARunPastAThresholdShowsTheMilePopupAndItsButtonClosesIt()
	{
		GameSession.Start(true);

		// 10 miles is below the first threshold of 20, so no popup appears.
		RateManager.Instance.Check(10f);
		Assert.Null(GameObject.Find("Popup(Clone)"));
		RateManager.Instance.Check(25f);
		GameSession.Run("wait 0.1");
		Assert.Equal("Great Drive!", GameSession.Text("Popup(Clone)/Title"));
		// The message gives the distance with two decimals.
		Assert.Equal("You drove 25.00 miles!", GameSession.Text("Popup(Clone)/Message"));
		GameSession.Run("tap Popup(Clone)/One", "wait 0.1");
		Assert.Null(GameObject.Find("Popup(Clone)"));
	}
}
