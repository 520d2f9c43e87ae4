/*
 * Plays looping game and menu music on one AudioSource and stores the music and sound mute flags
 * in PlayerPrefs, copying them into static fields that other scripts read. Awake picks the
 * singleton and applies the saved flags at once, so a saved mute holds before any music call. The
 * play methods set the clip and a fixed volume of 0.5. When music is muted they set the volume to
 * 0 and do not start playback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public AudioClip mainThemeMusic;
    public AudioClip mainMenuThemeMusic;

    [Range(0.0f, 2.0f)] public float musicVolume = 1f;
    [Range(0.0f, 2.0f)] public float menuMusicVolume = 1f;

    public static bool soundMuted;
    public static bool musicMuted;

    private const string musicmutedKey = "musicmuted";
    private const string soundmutedKey = "soundmuted";

    private AudioSource musicAudioSource;

    #region Singleton

    public static AudioManager instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        musicAudioSource = GetComponent<AudioSource>();
        musicAudioSource.volume = 1.0f;

        // PlayerPrefs.GetInt returns 0 for a missing key, so on first launch both flags resolve to
        // unmuted.
        MuteSound(IsSoundMuted());
        MuteMusic(IsMusicMuted());
    }

    #endregion

    public void PlayMusic()
    {
        musicAudioSource.clip = mainThemeMusic;
        musicAudioSource.loop = true;
        musicAudioSource.volume = 0.5f;

        if (musicMuted == true)
        {
            musicAudioSource.volume = 0f;
            return;
        }

        if (!musicAudioSource.isPlaying)
        {
            musicAudioSource.Play();
        }
    }

    public void PlayMenuMusic()
    {
        musicAudioSource.clip = mainMenuThemeMusic;
        musicAudioSource.loop = true;
        musicAudioSource.volume = 0.5f;

        if (musicMuted == true)
        {
            musicAudioSource.volume = 0f;
            return;
        }

        if (!musicAudioSource.isPlaying)
        {
            musicAudioSource.Play();
        }

    }

    public void StopMusic()
    {
        // While muted, stopping only zeroes the volume and leaves the source's playback state as
        // it is.
        if (musicMuted == true)
        {
            musicAudioSource.volume = 0f;
            return;
        }
        musicAudioSource.Stop();
    }

    public void MuteSound(bool value)
    {
        PlayerPrefs.SetInt(soundmutedKey, value ? 1 : 0);
        soundMuted = IsSoundMuted();
    }

    public bool IsSoundMuted()
    {
        return PlayerPrefs.GetInt(soundmutedKey) > 0 ? true : false;
    }

    public void MuteMusic(bool value)
    {
        PlayerPrefs.SetInt(musicmutedKey, value ? 1 : 0);
        musicMuted = IsMusicMuted();

        if (musicMuted)
        {
            StopAllCoroutines();
            musicAudioSource.Pause();
        }
        else
        {
            StopAllCoroutines();
            // A nonzero time means the track was paused partway, so it resumes from there. At time
            // 0 music starts fresh unless the active scene has build index 0.
            if (musicAudioSource.time != 0)
            {
                musicAudioSource.UnPause();
            }
            else if (SceneManager.GetActiveScene().buildIndex != 0)
            {
                PlayMusic();
            }
        }
    }

    public bool IsMusicMuted()
    {
        return PlayerPrefs.GetInt(musicmutedKey) > 0 ? true : false;
    }
}
