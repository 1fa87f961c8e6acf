/// <summary>
/// Distance run between store recommendations, per player proficiency.
/// </summary>
[System.Serializable]
public class RecommendItemData
{
	public float _beginnerIntervalMile;
	public float _ExperiencedIntervalMile;
	public float _ExpertIntervalMile;
}
