using UnityEngine;
using Xunit;

// The sound manager: one kept across loads, and its channels given to new sounds by priority.
public class SoundTests
{
	static SfxPlayer Player(int priority)
	{
		GameObject go = new GameObject("Sfx");
		AudioSource audio = go.AddComponent<AudioSource>();
		audio.loop = true;
		audio.priority = priority;
		return go.AddComponent<SfxPlayer>();
	}

	[Fact]
	public void ASecondManagerLeavingKeepsTheFirst()
	{
		GameSession.Start(true);
		SoundManager kept = SoundManager.Instance;

		GameObject second = new GameObject("SoundManager");
		second.AddComponent<SoundManager>();
		Object.Destroy(second);
		GameSession.Run("wait 0.1");

		Assert.Same(kept, SoundManager.Instance);
	}

	// With every channel taken, a new sound goes to a stopped channel before it drops or stops a playing sound.
	[Fact]
	public void ANewSoundTakesAStoppedChannelFirst()
	{
		GameSession.Start(true);
		SfxPlayer[] players = new SfxPlayer[SoundManager.Instance.channels];
		for (int i = 0; i < players.Length; i++)
		{
			players[i] = Player(0);
			players[i].Play();
		}
		System.Array.Sort(players, (a, b) => a.Channel.CompareTo(b.Channel));
		SfxPlayer stopped = players[0], last = players[players.Length - 1];
		int channel = stopped.Channel;
		stopped.Stop();
		last.audio.priority = 200;

		SfxPlayer next = Player(128);
		next.Play();

		Assert.Equal(channel, next.Channel);
		Assert.True(next.audio.isPlaying);
		Assert.True(last.audio.isPlaying);
	}
}
