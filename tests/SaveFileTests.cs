/*
 * Round-trips a save document through a temp file to check each value kind, makes sure a corrupted
 * value kind byte is refused, and loads an older-version save built from a fresh one. RoundTrip is
 * the shared path: it saves, loads, then deletes the file. The third test uses the game's own save
 * path and a full game start, and the assembly attribute runs the tests one at a time.
 */
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The save format's value kinds, written and read back in the order of writing.
public class SaveFileTests
{
	static SaveDocument RoundTrip(SaveDocument document)
	{
		// A GUID in the name keeps each call's file apart from any other test's file.
		string path = Path.Combine(Path.GetTempPath(), "savetest-" + System.Guid.NewGuid());
		Assert.True(document.Save(path));
		SaveDocument loaded = SaveDocument.Load(path);
		File.Delete(path);
		return loaded;
	}

	[Fact]
	public void EveryValueKindComesBackAsWritten()
	{
		SaveDocument document = new SaveDocument();
		document.Version = Game.SAVE_VERSION_CURRENT;
		SaveArray items = new SaveArray();
		SaveArray pair = new SaveArray();
		pair.Add("car01");
		pair.Add(3);
		items.Add(pair);
		SaveObject nested = new SaveObject();
		nested["Finished"] = true;
		nested["Rate"] = -0.25f;
		document.Root["Items"] = items;
		document.Root["Task"] = nested;
		document.Root["Name"] = "Größe ✓";
		document.Root["Empty"] = "";
		// 2147483647 is the largest int, so the top of the range must survive the round trip.
		document.Root["Coins"] = 2147483647;

		SaveDocument loaded = RoundTrip(document);

		Assert.Equal(Game.SAVE_VERSION_CURRENT, loaded.Version);
		SaveArray loadedPair = (SaveArray)((SaveArray)loaded.Root["Items"])[0];
		Assert.Equal("car01", (string)loadedPair[0]);
		Assert.Equal(3, (int)loadedPair[1]);
		SaveObject loadedTask = (SaveObject)loaded.Root["Task"];
		// Checks that the stored kind is Bool, not only a value that casts to true.
		Assert.Equal(SaveValueType.Bool, loadedTask["Finished"].Type);
		Assert.True((bool)loadedTask["Finished"]);
		Assert.Equal(-0.25f, (float)loadedTask["Rate"]);
		Assert.Equal("Größe ✓", (string)loaded.Root["Name"]);
		Assert.Equal("", (string)loaded.Root["Empty"]);
		Assert.Equal(2147483647, (int)loaded.Root["Coins"]);
		Assert.Null(loaded.Root["Missing"]);
	}

	[Fact]
	public void NoFileLoadsAsNothingAndABadKindIsRefused()
	{
		Assert.Null(SaveDocument.Load(Path.Combine(Path.GetTempPath(), "no-such-save-" + System.Guid.NewGuid())));

		SaveDocument document = new SaveDocument();
		document.Root["Bad"] = 1;
		byte[] withValue = document.ToRawBytes();
		// The last value written is a Number, and the test relies on it being one kind byte
		// followed by eight bytes. That puts the kind byte nine bytes from the end, which the next
		// line checks before overwriting it.
		int kindAt = withValue.Length - sizeof(double) - 1;
		Assert.Equal((byte)SaveValueType.Number, withValue[kindAt]);
		withValue[kindAt] = (byte)SaveValueType.Invalid;
		Assert.Throws<InvalidDataException>(() => SaveDocument.FromRawBytes(withValue));
	}

	// A save of an earlier version, written before the start count and the revive index were kept, loads its progress.
	[Fact]
	public void AnEarlierSaveWithoutStartCountOrReviveIndexLoads()
	{
		GameSession.Start(true);
		Game.Instance.PlayerProfile.SetCurrency(321);
		Game.Instance.SaveImmediately();
		SaveDocument saved = SaveDocument.Load(Game.SaveFilePath);
		SaveDocument earlier = new SaveDocument();
		// Only the version number and the two missing keys set this copy apart from the save just
		// written.
		earlier.Version = Game.SAVE_VERSION_090;
		foreach (string key in saved.Root.Keys)
			if (key != "StartGameCount" && key != "ReviveIndex")
				earlier.Root[key] = saved.Root[key];
		Assert.True(earlier.Save(Game.SaveFilePath));

		GameSession.Start(false);

		Assert.Equal(Game.GameState.GS_MainMenu, Game.Instance.gameState);
		Assert.Equal(321, Game.Instance.PlayerProfile.CurrentCurrency);
		// With no ReviveIndex in the file, the revive count comes back as zero.
		Assert.Equal(0, Game.Instance.ReviveTimes);
		// The rest of the start ran: the machine gun fires by itself, and the earlier version is kept in the history.
		Assert.True(Game.Instance.GameConfigData._smartMachineGun);
		Game.Instance.SaveImmediately();
		Assert.Contains(Game.SAVE_VERSION_090, ((SaveArray)SaveDocument.Load(Game.SaveFilePath).Root["HistoryVersion"]).Select(v => (int)v));
	}
}
