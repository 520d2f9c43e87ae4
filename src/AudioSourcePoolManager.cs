/*
 * Creates 20 child AudioSources once in Awake and hands them out in rotation. A sound keeps
 * playing until its source comes round again.
 */
using UnityEngine;

public class AudioSourcePoolManager : MonoBehaviour
{
    const int audioSourceAmount = 20;
    AudioSource[] audioSources = new AudioSource[audioSourceAmount];
    int currentAudioSource;

    public static AudioSourcePoolManager Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        StartPool();
    }

    void StartPool()
    {
        for (int i = 0; i < audioSourceAmount; i++)
        {
            GameObject obj = new GameObject("audio pool " + i);
            obj.transform.SetParent(transform);
            audioSources[i] = obj.AddComponent<AudioSource>();
        }
    }

    public AudioSource Next()
    {
        // The index advances before use, so the first call returns source 1, and 19 becomes 20,
        // which wraps to 0.
        currentAudioSource++;
        if (currentAudioSource >= audioSourceAmount)
            currentAudioSource = 0;

        return audioSources[currentAudioSource];
    }
}
