/*
 * Keeps one AudioManager alive across scenes, owning a music source and a sound-effects source.
 * Start applies the saved music and sound choices from Prefs, and EnableMusic and EnableSound both
 * change playback and write the choice back to Prefs. Sound is switched globally through the
 * listener volume, while music is switched by muting its own source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    [SerializeField]
    private AudioSource musicSource;

    [SerializeField]
    private AudioSource soundsSource;

    [SerializeField]
    private AudioClip btnSound;

    private AudioManager()
    {
    }

    public static AudioManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// The first instance becomes the singleton and survives scene loads; any later copy destroys
    /// its whole GameObject, so only the first one's serialized sources and clip are used.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
            Destroy(gameObject);
    }

    private void Start()
    {
        // Music ignores AudioListener.volume, so EnableSound(false) setting the listener to 0
        // leaves music audible; music is switched only through mute.
        musicSource.ignoreListenerVolume = true;

        EnableMusic(Prefs.Instance.IsMusicOn);
        EnableSound(Prefs.Instance.IsSoundOn);
    }

    public void SetBGMusicVolume(float volume)
    {
        musicSource.volume = volume;
    }

    public void MuteBGMusic()
    {
        musicSource.mute = true;
    }

    public void UnmuteBGMusic()
    {
        musicSource.mute = false;
    }

    public void PlayBtnSound()
    {
        soundsSource.clip = btnSound;
        soundsSource.Play();
    }

    public void EnableSound(bool enable)
    {
        // Listener volume is global: 0 silences every source that does not ignore listener volume,
        // including soundsSource.
        AudioListener.volume = enable ? 1 : 0;

        Prefs.Instance.IsSoundOn = enable;
    }

    public void EnableMusic(bool enable)
    {
        if (enable)
            UnmuteBGMusic();
        else
            MuteBGMusic();

        Prefs.Instance.IsMusicOn = enable;
    }
}
