/*
 * Pairs an audio layer type with a Unity mixer group, serializable for the inspector.
 */
using UnityEngine.Audio;

[System.Serializable]
public struct AudioLayerItem
{
    public AudioLayerType layerType;
    public AudioMixerGroup mixerGroup;
}
