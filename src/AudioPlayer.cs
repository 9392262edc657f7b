/*
 * Maps inspector-set names to lists of clips and plays one clip from the chosen list through
 * AudioManager. Start builds the lookup once, so PlayAudio and PlayAudioOn must be called after
 * it. PlayAudio targets audioContainer, while PlayAudioOn lets the caller pick the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
    public GameObject audioContainer;

    public List<AudioClipItem> audioClips;
    private Dictionary<string, List<AudioClip>> audioClipDictionary;

    private void Reset()
    {
        // Editor reset default: sound plays on this component's own object.
        audioContainer = gameObject;
    }

    void Start()
    {
        audioClipDictionary = new Dictionary<string, List<AudioClip>>();

        for(int i = 0; i < audioClips.Count; i++)
        {
            var item = audioClips[i];

            // On a repeated name the first entry is kept and later lists are only logged.
            if (!audioClipDictionary.ContainsKey(item.name))
            {
                audioClipDictionary.Add(item.name, item.audioClips);
            } else
            {
                Debug.Log("Already contains audio by name : " + item.name + " :" + gameObject.name);
            }


        }
    }

    public AudioChannel PlayAudio(string name, float volume = 1, AudioLayerType layerType = AudioLayerType.SFX, float pitch = 1, float spatialBlend = 0, bool looping = false, bool selfDestroy = true)
    {
        return PlayAudioOn(audioContainer, name, volume, layerType, pitch, spatialBlend, looping, selfDestroy);
    }

    public AudioChannel PlayAudioOn(GameObject gameObject, string name, float volume = 1, AudioLayerType layerType = AudioLayerType.SFX, float pitch = 1, float spatialBlend = 0, bool looping = false, bool selfDestroy = true)
    {
        // An unknown name returns null rather than throwing, so callers must check the result.
        if (!audioClipDictionary.ContainsKey(name))
        {
            Debug.Log("No audio to play by name : " + name);
            return null;
        }

        var clips = audioClipDictionary[name];
        // One clip is taken from the name's list via RandomUtil.GetValue on each call.
        var audioClip = RandomUtil.GetValue(clips.ToArray());

        var audioManager = AudioManager.Instance;
        return audioManager.PlayAudioOn(gameObject, audioClip, volume, layerType, pitch, spatialBlend, looping, selfDestroy);
    }
}

[System.Serializable]
public class AudioClipItem
{
    public string name;
    public List<AudioClip> audioClips;
}
