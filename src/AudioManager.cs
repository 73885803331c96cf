/*
 * Keeps one persistent AudioManager that adds two AudioSources in Awake: a looping one for music
 * and one for one-shot sounds. Both switches are read from PlayerPrefs at start. SetBgmOff and
 * SetSoundOff write them back and save at once. Every play call loads its clip through the ResMgr
 * cache, so playing the same path again is a dictionary lookup rather than a fresh load.
 */
using UnityEngine;

/// <summary>
/// Plays the looping music and one-shot sounds. The music and sound switches are saved; music off
/// mutes the music, sound off skips sounds.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    /// <summary>
    /// Awake overwrites any inspector value with the saved one. Assigning this field directly
    /// neither mutes the source nor saves, so go through the turn methods.
    /// </summary>
    public bool bgmOff = false;
    public bool soundOff = false;

    public bool BgmOff
    {
        get { return bgmOff; }
    }

    public bool SoundOff
    {
        get { return soundOff; }
    }

    /// <summary>
    /// Highest combo with a clip of its own; longer combos play this one.
    /// </summary>
    const int maxComboSound = 5;

    AudioSource bgmSource;
    AudioSource soundSource;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
            // Without this return the duplicate would still add two AudioSources and read prefs on
            // an object about to be destroyed.
            return;
        }
        bgmSource = gameObject.AddComponent<AudioSource>();
        bgmSource.loop = true;
        soundSource = gameObject.AddComponent<AudioSource>();
        bgmOff = PlayerPrefs.GetInt("BgmOff", 0) == 1;
        soundOff = PlayerPrefs.GetInt("SoundOff", 0) == 1;
        // Only the music source is ever muted. Sound off is checked on each PlaySound call
        // instead, so soundSource stays unmuted.
        bgmSource.mute = bgmOff;
    }

    public void BGMTurnOn()
    {
        SetBgmOff(false);
    }

    public void BGMTurnOff()
    {
        SetBgmOff(true);
    }

    public void SoundTurnOn()
    {
        SetSoundOff(false);
    }

    public void SoundTurnOff()
    {
        SetSoundOff(true);
        // Stop cuts one-shots already playing. Turning music off only mutes, so the track keeps
        // running and is heard again from its current point.
        soundSource.Stop();
    }

    void SetBgmOff(bool off)
    {
        bgmOff = off;
        bgmSource.mute = off;
        PlayerPrefs.SetInt("BgmOff", off ? 1 : 0);
        PlayerPrefs.Save();
    }

    void SetSoundOff(bool off)
    {
        soundOff = off;
        PlayerPrefs.SetInt("SoundOff", off ? 1 : 0);
        PlayerPrefs.Save();
    }

    public void PlayBGMMenu()
    {
        PlayBGM(Configure.BGMMenu);
    }

    public void PlayBGMGame()
    {
        PlayBGM(Configure.BGMGame);
    }

    /// <summary>
    /// The fail and success clips go through the looping music source, so they repeat and replace
    /// the music until the next PlayBGM.
    /// </summary>
    public void PlayBGMFail()
    {
        PlayBGM(Configure.SoundFailed);
    }

    public void PlayBGMSuccess()
    {
        PlayBGM(Configure.SoundSuccess);
    }

    /// <summary>
    /// The music already playing goes on instead of starting over.
    /// </summary>
    void PlayBGM(string path)
    {
        AudioClip clip = ResMgr.GetInstance().LoadAssetSync(path, typeof(AudioClip)) as AudioClip;
        // ResMgr hands back its cached object, so the same path yields the same clip and the
        // running track is left alone rather than restarted.
        if (bgmSource.clip == clip && bgmSource.isPlaying)
        {
            return;
        }
        bgmSource.clip = clip;
        bgmSource.Play();
    }

    public void PlaySound(string path)
    {
        // Checked before loading, so a sound that is off costs no load.
        if (soundOff)
        {
            return;
        }
        AudioClip clip = ResMgr.GetInstance().LoadAssetSync(path, typeof(AudioClip)) as AudioClip;
        if (clip != null)
        {
            soundSource.PlayOneShot(clip);
        }
    }

    public void PlaySoundButtonClick()
    {
        PlaySound(Configure.SoundButtonClick);
    }

    public void PlaySoundSwitch()
    {
        PlaySound(Configure.SoundSwitch);
    }

    public void PlaySoundNoSwap()
    {
        PlaySound(Configure.SoundNoSwap);
    }

    public void PlaySoundDiaglogOut()
    {
        PlaySound(Configure.SoundDialogOut);
    }

    public void PlaySoundCollect()
    {
        PlaySound(Configure.SoundCollect);
    }

    public void PlaySoundCreate()
    {
        PlaySound(Configure.SoundCreate);
    }

    public void PlaySoundBuyMagic()
    {
        PlaySound(Configure.SoundBuyMagic);
    }

    public void PlaySoundAmazing()
    {
        PlaySound(Configure.SoundAmazing);
    }

    public void PlaySoundExcited()
    {
        PlaySound(Configure.SoundExcited);
    }

    public void PlaySoundIncredible()
    {
        PlaySound(Configure.SoundIncredible);
    }

    public void PlaySoundRoad()
    {
        PlaySound(Configure.SoundRoad);
    }

    public void PlaySoundToolSameSame()
    {
        PlaySound(Configure.SoundToolSameSame);
    }

    public void PlaySoundCombo(int combo)
    {
        // Clip names are the prefix plus a number: combo 7 plays prefix+5 and combo 3 plays
        // prefix+3. Zero or negative combos pass through unchanged.
        PlaySound(Configure.SoundComboPrefix + Mathf.Min(combo, maxComboSound));
    }
}
