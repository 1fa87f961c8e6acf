/*
 * ScriptableObject asset holding the tutorial entries that TutorialManager enables, saves and
 * restores.
 */
using UnityEngine;

public class TutorialDataList : ScriptableObject
{
    #region Fields
    public TutorialData[] _items;
    #endregion

    #region Methods

    #region Props
    public TutorialData[] Items
    {
        get { return _items; }
    }
    #endregion

    #endregion // Methods
}
