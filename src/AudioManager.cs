/*
 * Keeps one persistent audio manager that maps each layer type to a mixer group and plays each
 * sound on a new child object carrying an AudioChannel. Awake builds the layer map from the
 * inspector list, so PlayAudioOn, GetMixerForLayer and SetAudioLayerMuted depend on it having run.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
	public List<AudioLayerItem> layerItems;
	
	Dictionary<AudioLayerType, UnityEngine.Audio.AudioMixerGroup> layerDictionary;
	
	static AudioManager instance ;
	
	public static AudioManager Instance { 
		get
		{
			if(instance==null) {
				instance = FindObjectOfType<AudioManager>();
			}        
			return instance;
		}
	}
	
	void Awake()
	{			
		// A second manager destroys itself. The instance==this case covers an Instance lookup that
		// found this object before Awake ran.
		if(instance!=this && instance!=null)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		layerDictionary = new Dictionary<AudioLayerType, UnityEngine.Audio.AudioMixerGroup>();
		
		// Later entries overwrite earlier ones with the same layer type, so two SFX items leave
		// the second item's group in the map.
		for(int i=0 ; i<layerItems.Count ; i++) 
		{
			AudioLayerItem layerItem = layerItems[i];
			layerDictionary[layerItem.layerType] = layerItem.mixerGroup;
		}
	}

	public AudioChannel PlayAudioOn(
		GameObject parentObject,
		AudioClip audioClip,
		float volume = 1.0f,
		AudioLayerType layerType = AudioLayerType.SFX,
		float pitch = 1.0f,
		float spatialBlend = 0.0f,
		bool looping = false,
		bool selfDestroy = true
		) 
	{
		if(audioClip==null)
		{
			Debug.Log("Can not play audio when clip is null!");
			return null;
		}
		
		GameObject soundObj = new GameObject();
		soundObj.name = "audio";

		AudioChannel soundChannel = soundObj.AddComponent<AudioChannel>();
		UnityEngine.Audio.AudioMixerGroup audioMixer = GetMixerForLayer(layerType);
		
		soundChannel.audioClip = audioClip;
		soundChannel.audioMixer = audioMixer;
		soundChannel.canSelfDestroy = selfDestroy;
		
		soundChannel.Init();

		soundChannel.Volume = volume;
		soundChannel.Pitch = pitch;
		soundChannel.Looping = looping;
		soundChannel.SpatialBlend = spatialBlend;
		soundChannel.Play();
		
		// Without a parent the sound is placed under the manager, which survives scene loads.
		if(parentObject==null) {
			parentObject = gameObject;
		}
		
		soundObj.transform.parent = parentObject.transform;
		
		return soundChannel;
	}
	
	public static bool IsAvailable {
		get {
			return instance != null;
		}
	}

	public UnityEngine.Audio.AudioMixerGroup GetMixerForLayer(AudioLayerType layerType) 
	{
		// Throws KeyNotFoundException for a layer type that was not listed in layerItems.
		return layerDictionary[layerType];
	}
	
	public void SetAudioLayerMuted(
		AudioLayerType layerType,
		bool value
		)
	{
		var mixer = GetMixerForLayer(layerType);
		// Every layer other than SFX drives the VolumeMusic parameter. The value is -80 when muted
		// and 0 otherwise.
		string parameter = (layerType == AudioLayerType.SFX) ? "VolumeSfx" : "VolumeMusic";
		mixer.audioMixer.SetFloat(parameter, value ? -80 : 0);
	}

}
