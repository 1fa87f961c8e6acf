/*
 * Wraps one string, written and read with BinaryWriter's length-prefixed string encoding.
 */
using System.IO;

public class SaveString : SaveValue
{
	private string _value;

	/// <summary>
	/// Gives SaveValue.Read an instance to fill from the stream.
	/// </summary>
	public SaveString() : this(string.Empty)
	{
	}

	public SaveString(string value)
	{
		_value = value;
	}

	public string Value { get { return _value; } }

	public override SaveValueType Type { get { return SaveValueType.String; } }

	public override void WriteBinary(BinaryWriter writer)
	{
		writer.Write(_value);
	}

	public override void ReadBinary(BinaryReader reader)
	{
		_value = reader.ReadString();
	}
}
