using UnityEngine;

/// <summary>
/// Simple class to act as middleware between the SFXPlayer classes and the engine's AudioListener.
/// </summary>
public class SoundManager : MonoBehaviour {

	/// <summary>
	/// How many simultaneous sounds at once.
	/// </summary>
	public int channels = 20;
	
	protected SfxPlayer[] playingArray;
	protected bool[] pauseState;
	
	private static SoundManager _instant = null;
	public static SoundManager Instance {
		get
		{
			return _instant;
		}
	}
	
	private void Awake(){
		// The second test catches a destroyed Unity object whose C# reference is not yet null.
		if (null == _instant || !_instant)
		{
			_instant = this;
			
			//initialization
			playingArray = new SfxPlayer[channels];
			pauseState = new bool[channels];
			for (int i=0;i<channels;i++){
				playingArray[i] = null;
				pauseState[i] = false;
			}
		}
		
		// A duplicate manager keeps the existing instance alive rather than replacing it.
		DontDestroyOnLoad(_instant);
	}
		
	private void OnDestroy()
	{
		//Static member null to ensure that it will initialize shortly after that
		if (_instant == this)
			_instant = null;
	}
	
	/// <summary>
	/// Stop playing a sound using the SFXPlayer (allows the player to issue transitions).
	/// </summary>
	/// <param name="player">The SFXPlayer instance to Kill the sound from.</param>
	public void Stop(SfxPlayer player){
		if (player == null || player.audio == null){
			return;
		}
		
		player.audio.Stop();
		if (player.Channel >= 0){
			pauseState[player.Channel] = false;	
		}
	}
	/// <summary>
	/// Plays the sound for the specified SFXPlayer.  It does the usual checks (channel availability, priority, etc).
	/// </summary>
	/// <param name='player'>The SFExpplayer to play the sound from.</param>
	public void Play(SfxPlayer player){
		if (!SettingsManager.Instance.SoundEnabled) {
            return;
        }
		
		int index = player.Channel;
		
		// A player with Channel >= 0 already owns a slot and is simply restarted there.
		if (index < 0){
			//the player is not playing
			index = 0;
			int bestChannel = 0;
			for (;index < channels;index++){
				if (null == playingArray[index]){
					break;	
				}
				
				if (!playingArray[index].audio.isPlaying){
					bestChannel = index;
				}
				else{
					// Lower audio.priority values are more important, so bestChannel ends up on
					// a stopped channel, or else on the least important playing sound.
					if (playingArray[bestChannel].audio.isPlaying && playingArray[index].audio.priority > playingArray[bestChannel].audio.priority){//since this value can be sent by the designer as a smaller priority to indicate a more important sound
						bestChannel = index;
					}		
				}
			}
			
			// Only reached when all channels are filled; an empty slot breaks out early and is
			// taken as is.
			if (index == channels){
				//there are some sounds playing but with lower priority
				if (!playingArray[bestChannel].audio.isPlaying || playingArray[bestChannel].audio.priority >= player.audio.priority){
					// The evicted player is told it no longer owns the channel, so its next Play
					// searches again instead of reusing this slot.
					playingArray[bestChannel].Channel=-1;//free that channel
					if (playingArray[bestChannel].audio.isPlaying){
						playingArray[bestChannel].audio.Stop();	
					}
					index = bestChannel;	
				}
				else{//the current request has a even more lower priority than of the playing. So should drop out of the player			
					return;
				}
			}
			
			player.Channel=index;
			playingArray[index]=player;						
		}
		
		Play(index);
	}
	
	/// <summary>
	/// Simple method to play the sound from the specified channel.  Used privately by the Play() method.
	/// </summary>
	/// <param name="channel">The index of the sound channel to use.</param>
	protected void Play(int channel){
		if (!SettingsManager.Instance.SoundEnabled) {
            return;
        }
		
		if (playingArray[channel] != null){
			if (playingArray[channel].audio.isPlaying){
				playingArray[channel].audio.Stop();
			}
			
			playingArray[channel].audio.Play();	
		}
	}
	
	/// <summary>
	/// Stops all the sounds (usually called e.g. before quitting the game).
	/// </summary>
	public void StopAll(){
		for (int i = 0; i<playingArray.Length;i++){
			pauseState[i] = false;
			// Stopped channels are marked in pauseState, so a later Resume restarts them from the
			// beginning when sound is on (with sound off, Resume only clears the marks).
			if (playingArray[i] && playingArray[i].audio.isPlaying){			
				playingArray[i].audio.Stop();
				pauseState[i] = true;
			}
		}
	}
	
	public void PauseAllSFX()
	{
		for (int i = 0; i<playingArray.Length;i++){
			pauseState[i] = false;
			// Background music is left running; only effects are paused.
			if (playingArray[i] && playingArray[i].audio.isPlaying && (!playingArray[i].IsBGMusic)){
				playingArray[i].audio.Pause();
				pauseState[i] = true;
			}
		}
	}
	
	/// <summary>
	/// Resume all channels that where playing.
	/// </summary>
	public void Resume(){
		for (int i = 0;i<playingArray.Length;++i){
			// The null check is needed because a paused channel's player can be destroyed before
			// Resume runs.
			if (pauseState[i] && null != playingArray[i] && SettingsManager.Instance.SoundEnabled){//Because component reference may be destroyed even when state has been set to paused, hence so to TRUE, in the same frame. (eg agents anim where disabled as had been destroyed)
				playingArray[i].audio.Play();				
			}
			
			pauseState[i] = false;			
		}
	}
	
	public void CheckSDKBeginMusicSeting(string strItem){
		Debug.Log("CheckSDKBeginMusicSeting = " + strItem);
		// Any value other than "1", including null, turns sound off.
		if ("1" == strItem) {
			SettingsManager.Instance.SoundEnabled = true;
		} else {
			SettingsManager.Instance.SoundEnabled = false;	
		}
	}
}
