/*
 * Persistent singleton that plays sound effects looked up by SfxName. As with MusicManager, the
 * first instance to run Start keeps the static slot and builds the table, while duplicates destroy
 * themselves. PlayAudio then hands the clip to AudioManager on this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class SfxManager : MonoBehaviour
{
    public List<SfxClipItem> sfxClipItems;
    private Dictionary<SfxName, AudioClip> audioClipDictionary;

    static SfxManager instance;
    public static SfxManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SfxManager>();
            }

            return instance;
        }
    }

    public static bool IsAvailable
    {
        get
        {
            return FindObjectOfType<SfxManager>() != null;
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
            audioClipDictionary = new Dictionary<SfxName, AudioClip>();

            for (int i = 0; i < sfxClipItems.Count; i++)
            {
                var item = sfxClipItems[i];
                // Add throws on a repeated SfxName, stopping the rest of the table from loading.
                audioClipDictionary.Add(item.name, item.audioClip);
            }
        }
    }

    public AudioChannel PlayAudio(SfxName sfxName, float volume = 1, float pitch = 1)
    {
        // A name missing from the table throws KeyNotFoundException.
        var audioClip = audioClipDictionary[sfxName];
        var audioManager = AudioManager.Instance;
        // Requested as a 2D, non-looping channel with selfDestroy on.
        var audioObject = audioManager.PlayAudioOn(this.gameObject, audioClip, volume, AudioLayerType.SFX, pitch, 0, false, true);
        return audioObject;
    }
}

[System.Serializable]
public class SfxClipItem
{
    public SfxName name;
    public AudioClip audioClip;
}
