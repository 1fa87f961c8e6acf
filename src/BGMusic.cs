using UnityEngine;

/// <summary>
/// Background music: the SfxPlayer on this object plays the main menu track, the launch track, or
/// one of the run tracks picked at random.
/// </summary>
public class BGMusic : MonoBehaviour
{
    public AudioClip _mainMenuMusic;
    public AudioClip _trailerLaunchMusic;
    public AudioClip[] _gameMusics;

    private SfxPlayer _player;

    private static BGMusic _instance = null;
    public static BGMusic Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        _player = GetComponent<SfxPlayer>();
    }

    public void PlayOnMainMenu()
    {
        Play(_mainMenuMusic);
    }

    public void PlayOnTrailerLaunch()
    {
        Play(_trailerLaunchMusic);
    }

    public void PlayRandom()
    {
        Play(_gameMusics[Random.Range(0, _gameMusics.Length)]);
    }

    void Play(AudioClip clip)
    {
        _player.Stop();
        _player.audio.clip = clip;
        _player.Play();
    }
}
