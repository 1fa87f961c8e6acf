/*
 * An ordered list of save values. It is written as its count followed by each element tagged with
 * its kind through SaveValue.Write, and read back the same way, so nested arrays and objects
 * round-trip.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SaveArray : SaveValue, IEnumerable<SaveValue>
{
	private List<SaveValue> _values = new List<SaveValue>();

	public SaveValue this[int index] { get { return _values[index]; } }

	public void Add(SaveValue value)
	{
		_values.Add(value);
	}

	public IEnumerator<SaveValue> GetEnumerator() { return _values.GetEnumerator(); }
	IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

	public override SaveValueType Type { get { return SaveValueType.Array; } }

	public override void WriteBinary(BinaryWriter writer)
	{
		writer.Write(_values.Count);
		foreach (SaveValue value in _values)
		{
			Write(writer, value);
		}
	}

	public override void ReadBinary(BinaryReader reader)
	{
		// Reading replaces any earlier contents rather than appending to them.
		_values.Clear();
		int count = reader.ReadInt32();
		for (int i = 0; i < count; ++i)
		{
			_values.Add(Read(reader));
		}
	}
}
