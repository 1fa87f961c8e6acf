/*
 * Contract for types that write themselves to and read themselves from binary streams.
 */
using UnityEngine;
using System.IO;

public interface IBinarizable
{
	void WriteBinary(BinaryWriter writer);
	void ReadBinary(BinaryReader reader);
}
