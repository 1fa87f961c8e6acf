using UnityEngine;

/// <summary>
/// One sound on its object's AudioSource, played and stopped through SoundManager's channels.
/// </summary>
public class SfxPlayer : MonoBehaviour
{
    /// <summary>
    /// Music keeps playing when SoundManager pauses the effects.
    /// </summary>
    public bool _isBGMusic = false;

    // The SoundManager channel that this sound holds, or -1 when it holds none.
    private int _channel = -1;

    public int Channel
    {
        get { return _channel; }
        set { _channel = value; }
    }

    public bool IsBGMusic
    {
        get { return _isBGMusic; }
    }

    public void Play()
    {
        SoundManager.Instance.Play(this);
    }

    public void Stop()
    {
        SoundManager.Instance.Stop(this);
    }
}
