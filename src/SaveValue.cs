/*
 * Write puts each value's kind in front of it as one byte. Read turns that byte into a new
 * instance of the matching subclass, which then reads its own payload. The implicit and explicit
 * conversions let callers store and fetch plain ints, floats, bools and strings.
 */
using System.IO;

/// <summary>
/// One value of a save document; Write and Read put its SaveValueType in front of it.
/// </summary>
public abstract class SaveValue : IBinarizable
{
	public abstract SaveValueType Type { get; }

	public abstract void WriteBinary(BinaryWriter writer);
	public abstract void ReadBinary(BinaryReader reader);

	public static void Write(BinaryWriter writer, SaveValue value)
	{
		writer.Write((byte)value.Type);
		value.WriteBinary(writer);
	}

	public static SaveValue Read(BinaryReader reader)
	{
		SaveValue value;
		// An unknown kind byte stops the read with InvalidDataException rather than misreading
		// whatever follows.
		switch ((SaveValueType)reader.ReadByte())
		{
		case SaveValueType.Object:
			value = new SaveObject();
			break;
		case SaveValueType.Array:
			value = new SaveArray();
			break;
		case SaveValueType.String:
			value = new SaveString();
			break;
		case SaveValueType.Number:
			value = new SaveNumber(0);
			break;
		case SaveValueType.Bool:
			// A Bool entry needs the bool constructor so that ReadBinary reads one byte instead of
			// a double.
			value = new SaveNumber(false);
			break;
		default:
			throw new InvalidDataException("Invalid save value");
		}
		value.ReadBinary(reader);
		return value;
	}

	public static implicit operator SaveValue(int value)		{ return new SaveNumber(value); }
	public static implicit operator SaveValue(float value)		{ return new SaveNumber(value); }
	public static implicit operator SaveValue(bool value)		{ return new SaveNumber(value); }
	public static implicit operator SaveValue(string value)		{ return new SaveString(value); }

	/// <summary>
	/// A value of another subclass throws InvalidCastException here; the int cast truncates the
	/// stored double toward zero, so 2.9 reads as 2.
	/// </summary>
	public static explicit operator int(SaveValue value)		{ return (int)((SaveNumber)value).Value; }
	public static explicit operator float(SaveValue value)		{ return (float)((SaveNumber)value).Value; }
	public static explicit operator bool(SaveValue value)		{ return ((SaveNumber)value).Value != 0; }
	public static explicit operator string(SaveValue value)		{ return ((SaveString)value).Value; }
}
