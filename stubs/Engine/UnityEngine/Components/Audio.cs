// Stand-in for Unity's AudioClip and AudioSource: keeps the settings and the playing flag; no sound is made.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        // No audio data is loaded, so a clip has no length.
        public float length { get; }
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioSource : AudioBehaviour
    {
        [NonSerialized] bool playing;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => playing;

        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
