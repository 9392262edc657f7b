using UMP.Descriptor;
using UnityEngine.Events;


namespace UMP
{
    /// <summary>
    /// Exposes the available audio tracks and a settable current audio track.
    /// </summary>
    internal interface IPlayerAudio
    {
        MediaTrackInfo[]    AudioTracks     { get; }
        MediaTrackInfo      AudioTrack      { get; set; }
    }
}
