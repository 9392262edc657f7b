/*
 * Wraps one AudioSource and tracks elapsed play time itself so it can report completion. A caller
 * sets audioClip and audioMixer, calls Init to build the source, and then calls Play. After that,
 * Update advances position each frame and fires onComplete. It restarts the count for looping
 * clips, or destroys the object once the source has stopped when canSelfDestroy is set.
 */
using System;
using UnityEngine;

public class AudioChannel : MonoBehaviour
{
    public Action onComplete;

    public AudioClip audioClip;
    public AudioSource audioSource;
    public UnityEngine.Audio.AudioMixerGroup audioMixer;

    public float position;
    public float duration;
    public bool isPlaying;
    public bool canSelfDestroy;
    public bool isComplete = false;

    public AudioManager audioManager;

    /// <summary>
    /// Needs audioClip assigned first, since duration is read from its length; each call adds
    /// another AudioSource to the object.
    /// </summary>
    public void Init()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = audioClip;
        audioSource.outputAudioMixerGroup = audioMixer;
        audioSource.playOnAwake = true;
        audioSource.spatialBlend = 0.0f;
        isComplete = false;
        duration = audioClip.length;
    }

    public float Volume
    {
        get { return audioSource.volume; }
        set
        {
            audioSource.volume = value;
        }
    }

    public float Pitch
    {
        set
        {
            audioSource.pitch = value;
        }
    }

    public float SpatialBlend
    {
        set
        {
            audioSource.spatialBlend = value;
        }
    }

    public bool Looping
    {
        set
        {
            audioSource.loop = value;
        }
    }

    public void Play()
    {
        isPlaying = true;
        audioSource.Play();
    }

    public void Stop()
    {
        isPlaying = false;
        audioSource.Stop();
    }

    private void Update()
    {
        if (isPlaying)
        {
            // Counts frame time, not pitch-scaled time, and Stop leaves this value where it was.
            position += Time.deltaTime;
        }

        // Runs every frame once position passes duration; onComplete fires only once for a
        // non-looping channel that stays alive.
        if (position >= duration)
        {
            bool wasComplete = isComplete;
            isComplete = true;
            if ((!wasComplete || audioSource.loop) && onComplete != null) onComplete();

            if (audioSource.loop)
            {
                // A looping 2 s clip reaching 2.03 s fires onComplete and restarts at 0, dropping
                // the 0.03 s overshoot.
                position = 0;
            }
            else if (canSelfDestroy)
            {
                if (!audioSource.isPlaying)
                {
                    Destroy(gameObject);
                }
            }

        }
    }
}
