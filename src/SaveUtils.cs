using System;
using System.IO;

/// <summary>
/// Packs several save files into one document for the cloud copy, and unpacks it back.
/// </summary>
public static class SaveUtils
{
	// The packed files sit beside the game's save file.
	private static string FilesPath
	{
		get { return Path.GetDirectoryName(Game.SaveFilePath); }
	}

	// Each existing file goes in under its name; null when none of them exists.
	public static SaveDocument PackSaveDocument(string[] fileNames)
	{
		SaveDocument document = null;
		foreach (string fileName in fileNames)
		{
			string path = Path.Combine(FilesPath, fileName);
			if (File.Exists(path))
			{
				if (document == null)
					document = new SaveDocument();

				document.Root[fileName] = Convert.ToBase64String(File.ReadAllBytes(path));
			}
		}
		return document;
	}

	public static void UnpackSaveDocument(string path)
	{
		SaveObject root = SaveDocument.Load(path).Root;
		foreach (string fileName in root.Keys)
		{
			File.WriteAllBytes(Path.Combine(FilesPath, fileName), Convert.FromBase64String((string)root[fileName]));
		}
	}
}
