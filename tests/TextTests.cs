using Xunit;

// Texts: a label that the code gives a string key shows the key's English text.
public class TextTests
{
	[Fact]
	public void LabelsGivenAKeyShowItsEnglishText()
	{
		GameSession.Start(true);
		Assert.Equal(" mile", GameSession.Text("CombatSceneRoot/HUD/Distance/Label/Left"));

		GameSession.Start(false);
		GameSession.Run("wait 5", "tap CombatSceneRoot/MainMenu/MissionsBtn", "wait 0.5");
		Assert.Equal("Featured", GameSession.Text("CombatSceneRoot/Tasks/All/List/ItemTaskCard(Clone)/FeaturedIcon/TaskTag(Clone)/label"));
		GameSession.Run("tap CombatSceneRoot/Tasks/All/Close", "tap CombatSceneRoot/MainMenu/StoreBtn", "tap CombatSceneRoot/Store/Panel/Bank");
		Assert.Equal("Bag of Coins", GameSession.Text("CombatSceneRoot/Store/Bank/List/ItemIAPCard(Clone)/Name"));
	}
}
