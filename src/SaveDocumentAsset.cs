using UnityEngine;

/// <summary>
/// A save document kept as an asset (the game's initial save).
/// </summary>
public class SaveDocumentAsset : ScriptableObject
{
}
