/*
 * Holds a pattern name string, set and read through PatternName.
 */
using UnityEngine;

public class LootMark : MonoBehaviour
{
    private string _patternName;

    public string PatternName
    {
        get { return _patternName; }
        set { _patternName = value; }
    }
}
