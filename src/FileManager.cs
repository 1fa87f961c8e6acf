/*
 * Reads and writes whole files synchronously, and maps local file names into a "Cloud" folder
 * under the persistent data path. CloudStorageAvailable stays false until
 * CheckCloudStorageAvailability runs. Lookups and loads pass their FileData to each of its
 * OnCompleteActions before they return.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Files in the cloud container, a folder beside the local files; it is available when it exists.
/// </summary>
public static class FileManager
{
	private static bool _cloudStorageAvailable;

	public static bool CloudStorageAvailable
	{
		get { return _cloudStorageAvailable; }
	}

	private static string CloudPath
	{
		get { return Path.Combine(Application.persistentDataPath, "Cloud"); }
	}

	public static void CheckCloudStorageAvailability()
	{
		_cloudStorageAvailable = Directory.Exists(CloudPath);
	}

	public static string ConvertLocalPathToCloudPath(string localPath)
	{
		// Only the file name is kept, so "saves/a.dat" maps to Cloud/a.dat.
		return Path.Combine(CloudPath, Path.GetFileName(localPath));
	}

	public static void FindFilePathInCloud(string fileName, Action<FileData> onComplete)
	{
		FileData fileData = new FileData(ConvertLocalPathToCloudPath(fileName), onComplete);
		fileData.Exists = File.Exists(fileData.Path);
		Complete(fileData);
	}

	public static void LoadFile(string path, Action<FileData> onComplete)
	{
		FileData fileData = new FileData(path, onComplete);
		fileData.Exists = File.Exists(path);
		// Data is read only when the file exists, so callbacks should check Exists before using
		// Data.
		if (fileData.Exists)
			fileData.Data = File.ReadAllBytes(path);
		Complete(fileData);
	}

	public static void SaveFile(string path, byte[] data)
	{
		File.WriteAllBytes(path, data);
	}

	private static void Complete(FileData fileData)
	{
		foreach (Action<FileData> action in fileData.OnCompleteActions)
			action(fileData);
	}
}
