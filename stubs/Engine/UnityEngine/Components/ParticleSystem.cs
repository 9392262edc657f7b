// Stand-in for Unity's ParticleSystem: keeps the playing flag and module settings; no particles are emitted.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        bool emissionEnabled = true;
        bool looping = true;

        public bool isPlaying => playing;
        public int particleCount => 0;
        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        public void Play() => playing = true;
        public void Pause() => playing = false;

        /// <summary>A handle on the system's emission settings, as in Unity.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }

        /// <summary>A handle on the system's main settings, as in Unity.</summary>
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public bool loop
            {
                get { return system.looping; }
                set { system.looping = value; }
            }

            public float duration => 5f;
        }
    }
}
