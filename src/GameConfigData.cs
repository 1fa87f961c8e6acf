/// <summary>
/// Switches that change how the game plays.
/// </summary>
[System.Serializable]
public class GameConfigData
{
	public bool _smartMachineGun;
}
