/*
 * Plays interface sounds and a looping battle track through sources borrowed from the audio pool,
 * and skips all of them while AudioManager has sound muted. Each clip has its own inspector
 * volume, and the touch sound gets a random pitch between 0.9 and 1.1.
 */
using UnityEngine;

public class SfxManager : MonoBehaviour
{
    public AudioClip guiTouchClip;
    public AudioClip guiErrorClip;
    public AudioClip guiIslandUnlockClip;
    public AudioClip battleLoop;

    [Range(0.0f, 2.0f)] public float guiTouchVolume = 1f;
    [Range(0.0f, 2.0f)] public float guiErrorVolume = 1f;
    [Range(0.0f, 2.0f)] public float guiIslandUnlockVolume = 1f;
    [Range(0.0f, 2.0f)] public float battleLoopVolume = 1f;

    private AudioSource currentAudioSource;
    private AudioSource battleLoopAudioSource;

    public static SfxManager Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    public void PlayGUITouch()
    {
        PlayClip(guiTouchClip, false, guiTouchVolume, UnityEngine.Random.Range(0.9f, 1.1f));
    }

    public void PlayGUIError()
    {
        PlayClip(guiErrorClip, false, guiErrorVolume);
    }

    public void PlayGUIIslandUnlock()
    {
        PlayClip(guiIslandUnlockClip, false, guiIslandUnlockVolume);
    }

    public void PlayBattleLoop()
    {
        if (!AudioManager.instance.IsSoundMuted())
        {
            PlayClip(battleLoop, true, battleLoopVolume);
            // PlayClip leaves the borrowed source in currentAudioSource, which is read straight
            // after so the loop can be stopped later.
            battleLoopAudioSource = currentAudioSource;
        }

    }

    public void StopBattleLoopClip()
    {
        // The source is still a pool entry, so after enough later clips it may be playing
        // something else when stopped.
        if (battleLoopAudioSource != null)
        {
            battleLoopAudioSource.Stop();
        }

    }

    void PlayClip(AudioClip clip, bool loop, float volume = 1f, float pitch = 1f)
    {
        // A muted call returns before borrowing, leaving currentAudioSource at its previous value.
        if (AudioManager.soundMuted) return;

        currentAudioSource = AudioSourcePoolManager.Instance.Next();
        currentAudioSource.volume = volume;
        currentAudioSource.pitch = pitch;
        currentAudioSource.clip = clip;
        currentAudioSource.loop = loop;
        currentAudioSource.Play();

    }
}
