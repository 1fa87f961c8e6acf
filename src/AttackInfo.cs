/// <summary>
/// A mutant's drag attacks on the car so far; each further attack pulls harder, by the combo list.
/// </summary>
public class AttackInfo
{
	[System.Serializable]
	public class AttackData
	{
		public float _attackForce = 1000;
		/// <summary>
		/// Force multiplier for the first, second, ... attack; later attacks keep the last one.
		/// </summary>
		public float[] _attackComboList = { 1f };
	}

	public AttackData Data { get; set; }
	public int AttackTimes { get; set; }
}
