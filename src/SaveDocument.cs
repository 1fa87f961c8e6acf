using System.IO;
using UnityEngine;

/// <summary>
/// A save file: its version, then its root object, in binary.
/// </summary>
public class SaveDocument : IBinarizable
{
	private SaveObject _root = new SaveObject();

	public int Version { get; set; }

	public SaveObject Root { get { return _root; } }

	public void WriteBinary(BinaryWriter writer)
	{
		writer.Write(Version);
		_root.WriteBinary(writer);
	}

	public void ReadBinary(BinaryReader reader)
	{
		Version = reader.ReadInt32();
		_root.ReadBinary(reader);
	}

	public byte[] ToRawBytes()
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (BinaryWriter writer = new BinaryWriter(stream))
			{
				WriteBinary(writer);
			}
			return stream.ToArray();
		}
	}

	public static SaveDocument FromRawBytes(byte[] bytes)
	{
		SaveDocument document = new SaveDocument();
		using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
		{
			document.ReadBinary(reader);
		}
		return document;
	}

	// False when the file cannot be written.
	public bool Save(string path)
	{
		try
		{
			File.WriteAllBytes(path, ToRawBytes());
			return true;
		}
		catch (IOException e)
		{
			Debug.LogError("Save failed: " + path + " " + e.Message);
			return false;
		}
	}

	// Null when there is no file yet.
	public static SaveDocument Load(string path)
	{
		if (!File.Exists(path))
			return null;

		return FromRawBytes(File.ReadAllBytes(path));
	}
}
