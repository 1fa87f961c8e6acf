/// <summary>
/// One nitrogen level: energy, its use and recovery per second, and the speed boost.
/// </summary>
[System.Serializable]
public class NitrogenData
{
	public float _energyMax;
	public float _expendPreSecond;
	public float _recoverSpeed;
	public float _slowdownValue;
	public float _coolDownTime;
	public float _boostRate = 1;
}
