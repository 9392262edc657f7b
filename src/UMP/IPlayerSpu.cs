using UMP.Descriptor;
using UnityEngine.Events;


namespace UMP
{
    /// <summary>
    /// Exposes the subtitle tracks, a settable current subtitle track, and a subtitle file setter
    /// that returns a bool.
    /// </summary>
    internal interface IPlayerSpu
    {
        MediaTrackInfo[]    SpuTracks { get; }
        MediaTrackInfo      SpuTrack { get; set; }

        bool SetSubtitleFile( System.Uri path );
    }
}
