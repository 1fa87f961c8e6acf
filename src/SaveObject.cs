/*
 * Maps string keys to save values, written as a count followed by key and tagged-value pairs;
 * reading rebuilds the map from that layout.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Values by key. A missing key reads as null.
/// </summary>
public class SaveObject : SaveValue
{
	private Dictionary<string, SaveValue> _values = new Dictionary<string, SaveValue>();

	public SaveValue this[string key]
	{
		get
		{
			SaveValue value;
			_values.TryGetValue(key, out value);
			return value;
		}
		// Setting an existing key replaces its value, so each key appears at most once in the
		// written data.
		set { _values[key] = value; }
	}

	public ICollection<string> Keys { get { return _values.Keys; } }

	public override SaveValueType Type { get { return SaveValueType.Object; } }

	public override void WriteBinary(BinaryWriter writer)
	{
		writer.Write(_values.Count);
		foreach (KeyValuePair<string, SaveValue> pair in _values)
		{
			writer.Write(pair.Key);
			Write(writer, pair.Value);
		}
	}

	public override void ReadBinary(BinaryReader reader)
	{
		_values.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
		{
			string key = reader.ReadString();
			_values[key] = Read(reader);
		}
	}
}
