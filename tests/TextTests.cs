using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xunit;

// Texts: a label that the code gives a string key shows the key's English text; every key named has one.
public class TextTests
{
	[Fact]
	public void LabelsGivenAKeyShowItsEnglishText()
	{
		GameSession.Start(true);
		Assert.Equal(" mile", GameSession.Text("CombatSceneRoot/HUD/DistanceLabel/Left"));

		GameSession.Start(false);
		GameSession.Run("wait 5", "tap CombatSceneRoot/MainMenu/MissionsBtn", "wait 0.5");
		Assert.Equal("Featured", GameSession.Text("CombatSceneRoot/Tasks/All/List/ItemTaskCard(Clone)/FeaturedIcon/TaskTag(Clone)/label"));
		GameSession.Run("tap CombatSceneRoot/Tasks/All/Close", "tap CombatSceneRoot/MainMenu/StoreBtn", "tap CombatSceneRoot/Store/Panel/Bank");
		Assert.Equal("Bag of Coins", GameSession.Text("CombatSceneRoot/Store/Bank/List/ItemIAPCard(Clone)/Name"));
	}

	[Fact]
	public void EveryKeyInTheCodeAndDataHasAnEnglishText()
	{
		GameSession.Start(true);
		string src = Path.Combine(Path.GetDirectoryName(ThisFile()), "..", "src");
		List<string> files = new List<string>(Directory.GetFiles(src, "*.cs"));
		files.AddRange(Directory.GetFiles(Path.Combine(src, "Resources"), "*.json", SearchOption.AllDirectories));
		List<string> missing = new List<string>();
		foreach (string file in files)
			foreach (Match key in Regex.Matches(File.ReadAllText(file), "\"(STR_\\w*[A-Za-z0-9])\""))
				if (LocaleManager.Instance.GetString(key.Groups[1].Value) == key.Groups[1].Value)
					missing.Add(key.Groups[1].Value);
		Assert.Empty(missing);
	}

	static string ThisFile([CallerFilePath] string path = "") { return path; }
}
