/// <summary>
/// Repair kit settings of the repair kit upgrade item.
/// </summary>
[System.Serializable]
public class RepairData
{
}
