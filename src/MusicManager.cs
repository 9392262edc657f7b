/*
 * Keeps one persistent music player that plays at most one looping track at a time, chosen by a
 * MusicName value. The first instance to run Start claims the static instance, survives scene
 * loads and builds the clip table; later copies destroy themselves. PlayTrack returns the current
 * channel when the requested name matches musicType. Otherwise it stops the old track and starts
 * the new one through AudioManager, while StopTrack clears musicType and destroys the channel's
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioChannel currentMusic;

    public List<MusicClipItem> musicClipItems;
    private Dictionary<MusicName, AudioClip> audioClipDictionary;
    public MusicName musicType = MusicName.NONE;
    
    static MusicManager instance;
    public static MusicManager Instance
    {
        get
        {
            if (instance == null)
            {
                // Lazy lookup covers callers that run before this object's Start.
                instance = FindObjectOfType<MusicManager>();
            }

            return instance;
        }
    }

    public static bool IsAvailable
    {
        get
        {
            // Searches the scene on each call instead of using the cached instance.
            return FindObjectOfType<MusicManager>() != null;
        }
    }

    void Start()
    {
        if (instance != null && instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
            audioClipDictionary = new Dictionary<MusicName, AudioClip>();

            for (int i = 0; i < musicClipItems.Count; i++)
            {
                var item = musicClipItems[i];
                // Add throws on a repeated MusicName, halting the table build.
                audioClipDictionary.Add(item.name, item.audioClip);
            }
        }

    }

    public bool HasMusic
    {
        get
        {
            // Destroyed Unity objects compare equal to null, so this turns false once StopTrack's
            // Destroy takes effect.
            return currentMusic != null;
        }
    }

    public AudioChannel PlayTrack(MusicName musicType, float volume = 1)
    {
        if (musicType == MusicName.NONE)
        {
            StopTrack();
            return null;
        }

        if (this.musicType == musicType)
        {
            return currentMusic.GetComponent<AudioChannel>();
        } else
        {
            // Throws KeyNotFoundException for a name with no configured clip.
            var audioClip = audioClipDictionary[musicType];

            return PlayTrack(musicType, audioClip, volume);
        }

    }

    public AudioChannel PlayTrack(MusicName musicType, AudioClip audioClip, float volume = 1)
    {
        if (musicType == MusicName.NONE)
        {
            StopTrack();
            return null;
        }

        if (this.musicType == musicType)
        {
            return currentMusic.GetComponent<AudioChannel>();
        }
        else
        {
            
            StopTrack();
            var audioManager = AudioManager.Instance;

            // Requested as a looping, unpitched 2D channel with selfDestroy off.
            var audioTrack = audioManager.PlayAudioOn(this.gameObject, audioClip, volume, AudioLayerType.MUSIC, 1, 0, true, false);  
            this.musicType = musicType;
            this.currentMusic = audioTrack;
            return audioTrack;
        }

    }

    public void StopTrack()
    {
        // Nothing tracked means nothing to stop, so repeated calls do nothing.
        if (this.musicType == MusicName.NONE)
        {
            return;
        }

        this.musicType = MusicName.NONE;
        if (currentMusic)
        {
            currentMusic.Stop();
            Destroy(currentMusic.gameObject);

        }

    }

    public AudioChannel AudioTrackChannel
    {
        get
        {
            return currentMusic.GetComponent<AudioChannel>();
        }
    }
}

[System.Serializable]
public class MusicClipItem
{
    public MusicName name;
    public AudioClip audioClip;
}
