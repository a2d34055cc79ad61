/*
 * Holds the settings for one sound, such as type, volume, pitch range, delay and AudioSource, and
 * passes Play and Stop on to the SoundManager singleton. The manager reads the settings back
 * through the getters. Without a SoundManager, both calls only log an error.
 */
using UnityEngine;

public class MySound : MonoBehaviour
{
    public enum Type { Sfx, Ambient }

    [SerializeField]
    private Type type;

    [SerializeField]
    [Range(-3f, 3f)]
    private float defaultPitch = 1.0f;
    [Range(-3f, 3f)]
    [SerializeField]
    private float minPitch = 1.0f;
    [Range(-3f, 3f)]
    [SerializeField]
    private float maxPitch = 1.0f;
    [Range(0f, 1f)]
    [SerializeField]
    private float volume = 1f;

    [SerializeField]
    private AudioSource audioSource = null;
    [SerializeField]
    private float minDelay = 0f;
    [SerializeField]
    private float maxDelay = 0f;

    [SerializeField]
    private bool randomDelay = false;
    [SerializeField]
    private bool randomPitch = false;
    [SerializeField]
    private bool playOnStart = false;

    // Use this for initialization
    void Start()
    {
        if (playOnStart)
        {
            Play();
        }
    }

    public void Play()
    {
        // Looked up on every call, so this component does not need the manager to exist when it is
        // created.
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(this);
        }
        else
        {
            Debug.LogError("No SoundManager!");
        }
    }

    public void Stop()
    {
        if (SoundManager.Instance)
        {
            SoundManager.Instance.StopSound(this);
        }
        else
        {
            Debug.LogError("No SoundManager!");
        }
    }

    public float GetVolume()
    {
        return volume;
    }

    public bool RandomizePitch
    {
        get
        {
            return randomPitch;
        }
    }

    public float GetRandomPitch()
    {
        // Uniform between minPitch and maxPitch; with 0.9 and 1.1 and a random value of 0.5, this
        // gives 1.0.
        return Random.value * (maxPitch - minPitch) + minPitch;
    }

    public Type GetSoundType()
    {
        return type;
    }

    public AudioSource GetAudioSource()
    {
        return audioSource;
    }

    public float GetDelay()
    {
        // Without randomDelay, maxDelay is ignored and the delay is minDelay. With it, min 0.2 and
        // max 1.0 give a delay between 0.2 and 1.0.
        float delay = minDelay;
        if (randomDelay)
        {
            delay += Random.value * (maxDelay - minDelay);
        }
        return delay;
    }

    public void SetVolume(float vol)
    {
        volume = vol;
    }

    public float GetDefaultPitch()
    {
        return defaultPitch;
    }
}
