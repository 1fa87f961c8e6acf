/// <summary>
/// The road surface of a level; no code reads its settings yet.
/// </summary>
[System.Serializable]
public class RoadSurfaceData
{
}
