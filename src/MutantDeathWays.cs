/*
 * Wraps an int value and maps between integers and the names of Mutant.HurtTypes.
 */
using UnityEngine;

[System.Serializable]
public class MutantDeathWays
{
	public int value = 0;
	
	/// <summary>
	/// Values at or past Count give an empty string. A negative value still casts, and ToString
	/// then returns the number as text.
	/// </summary>
	public static string LayerToName(int layer)
	{
		if (layer < (int)Mutant.HurtTypes.Count)
			return ((Mutant.HurtTypes)layer).ToString();
		else
			return string.Empty;
	}
	
	/// <summary>
	/// Returns 0 for an unknown name, which is the same as the first hurt type, so a miss cannot be
	/// told apart from a match at index 0.
	/// </summary>
	public static int NameToLayer(string layerName)
	{
		for (int i=0; i<(int)Mutant.HurtTypes.Count; i++)
		{
			if (string.Equals(layerName, ((Mutant.HurtTypes)i).ToString() ) )
				return i;
		}
		
		return 0;	
	}
}
