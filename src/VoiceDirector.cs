/*
 * Plays voice lines for game events through the SfxPlayer on the same object. Each PlayWhen method
 * passes its PlayerLine array to PlayVoice, which picks one line at random and uses priorities to
 * decide whether it may cut off the line already playing.
 */
using UnityEngine;

[System.Serializable]
public class PlayerLine
{
	public AudioClip line;
	public int priority = 0;
}

public class VoiceDirector : MonoBehaviour {
	public PlayerLine[] WhenStart;
	public PlayerLine[] AboutToTurnover;
	public PlayerLine[] CollectMore;
	public PlayerLine[] KillMore;
	public PlayerLine[] CrashObstacle;
	public PlayerLine[] UseNitrogen;
	public PlayerLine[] UseShock;
	public PlayerLine[] KillBig;
	public PlayerLine[] Reload;
	public PlayerLine[] OutOfAmmo;
	public PlayerLine[] CarCritical;
	public PlayerLine[] OnCar;
	public PlayerLine[] GetAStar;
	
	SfxPlayer player;
	/// <summary>
	/// Priority of the last line started; it starts high at 256 so early lines are not blocked by
	/// it.
	/// </summary>
	int playingPriority = 256;
	// Use this for initialization
	void Start () {
		player = GetComponent<SfxPlayer>();
	}
	
	/// <summary>
	/// A chosen line plays if nothing is sounding or its priority is not greater than the current
	/// one. Example: with a priority 3 line playing, a priority 5 line is dropped, while priority 3
	/// or 1 cuts it off. A null or empty array, or no SfxPlayer, does nothing.
	/// </summary>
	private void PlayVoice(ref PlayerLine[] lines)
	{
		if(player!=null && lines !=null && lines.Length > 0)
		{
			PlayerLine chosen = lines[Random.Range(0,lines.Length)];
			if(!player.audio.isPlaying || playingPriority>=chosen.priority)
			{
				player.Stop();
				player.audio.clip = chosen.line;
				player.Play();
				playingPriority = chosen.priority;
			}
		}
	}
	public void PlayWhenStart()			{	PlayVoice(ref WhenStart);			}
	public void PlayWhenAboutToTurnOver()		{	PlayVoice(ref AboutToTurnover);			}
	public void PlayWhenCollectMore()		{	PlayVoice(ref CollectMore);			}
	public void PlayWhenKillMore()			{	PlayVoice(ref KillMore);			}
	public void PlayWhenCrashObstacle()		{	PlayVoice(ref CrashObstacle);	}
	public void PlayWhenUseNitrogen()		{	PlayVoice(ref UseNitrogen);			}
	public void PlayWhenUseShock()			{	PlayVoice(ref UseShock);			}
	public void PlayWhenKillBig()			{	PlayVoice(ref KillBig);			}
	public void PlayWhenReload()			{	PlayVoice(ref Reload);			}
	public void PlayWhenOutOfAmmo()			{	PlayVoice(ref OutOfAmmo);			}
	public void PlayWhenCarCritical()		{	PlayVoice(ref CarCritical);			}
	public void PlayWhenOnCar()			{	PlayVoice(ref OnCar);			}
	public void PlayWhenGetAStar()			{	PlayVoice(ref GetAStar);			}
}
