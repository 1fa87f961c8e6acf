/*
 * Pairs a key string with a value string, as TouchStatusParameter implements.
 */
using UnityEngine;

public interface ParameterType
{
	string GetValueString ();
	string GetKeyString ();
}
