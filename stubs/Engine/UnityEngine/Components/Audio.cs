// Stand-in for Unity's AudioClip and AudioSource: keeps the settings and plays for the clip's length; no sound is made.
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
        [NonSerialized] float playStartTime;

        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float pitch { get; set; } = 1f;
        public float spatialBlend { get; set; }
        public float volume { get; set; } = 1f;
        // A source without a clip never plays; one that does not loop stops once its clip's length has passed.
        public bool isPlaying => playing && clip != null && (loop || Time.time - playStartTime < clip.length);

        public void Play()
        {
            playing = true;
            playStartTime = Time.time;
        }

        public void Stop() => playing = false;
    }
}
