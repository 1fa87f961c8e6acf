using System.IO;

/// <summary>
/// A number, or a bool kept as 0 or 1 and written as the Bool kind.
/// </summary>
public class SaveNumber : SaveValue
{
	private double _value;
	private bool _isBool;

	public SaveNumber(double value)
	{
		_value = value;
	}

	public SaveNumber(bool value)
	{
		_value = value ? 1 : 0;
		_isBool = true;
	}

	public double Value { get { return _value; } }

	public override SaveValueType Type
	{
		get { return _isBool ? SaveValueType.Bool : SaveValueType.Number; }
	}

	public override void WriteBinary(BinaryWriter writer)
	{
		if (_isBool)
			writer.Write(_value != 0);
		else
			writer.Write(_value);
	}

	public override void ReadBinary(BinaryReader reader)
	{
		if (_isBool)
			_value = reader.ReadBoolean() ? 1 : 0;
		else
			_value = reader.ReadDouble();
	}
}
