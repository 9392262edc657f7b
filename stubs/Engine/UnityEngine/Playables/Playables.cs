// Stand-in for Unity's Playables: playables that carry their behaviour, time and duration, and a director that keeps its play state; no timeline is evaluated.
using System;

namespace UnityEngine.Playables
{
    // What a playable holds; Playable and ScriptPlayable<T> are handles on it, as in Unity.
    internal sealed class PlayableData
    {
        internal PlayableBehaviour behaviour;
        internal double time { get; set; }
        internal double duration { get; set; }
    }

    internal interface IPlayableData
    {
        PlayableData Data { get; }
    }

    public struct FrameData { }

    public struct Playable : IPlayableData
    {
        readonly PlayableData data;

        internal Playable(PlayableData data) { this.data = data; }

        PlayableData IPlayableData.Data => data;
    }

    public struct ScriptPlayable<T> : IPlayableData where T : PlayableBehaviour, new()
    {
        readonly PlayableData data;

        ScriptPlayable(PlayableData data) { this.data = data; }

        PlayableData IPlayableData.Data => data;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            return new ScriptPlayable<T>(new PlayableData { behaviour = new T() });
        }

        public T GetBehaviour() => data?.behaviour as T;

        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable(playable.data);
    }

    public struct PlayableGraph
    {
        // No director builds a graph here, so there is no table to resolve exposed references in.
        public IExposedPropertyTable GetResolver() => null;
    }

    public static class PlayableExtensions
    {
        public static double GetTime<U>(this U playable) where U : struct => (playable as IPlayableData)?.Data?.time ?? 0d;
        public static double GetDuration<U>(this U playable) where U : struct => (playable as IPlayableData)?.Data?.duration ?? 0d;
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    public abstract class PlayableBehaviour
    {
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public class PlayableDirector : Behaviour
    {
        [field: NonSerialized] internal bool playing { get; private set; }

        public void Play() => playing = true;
        public void Stop() => playing = false;
    }
}
