/*
 * Native audio-track calls, each taking an IntPtr; a description obtained from
 * PlayerAudioGetTrackDescription has a matching release method, and the track getters and setters
 * return Int32.
 */
using System;


namespace UMP.Wrappers
{
    internal interface IPlayerWrapperAudio
    {
        Int32   PlayerAudioGetTrackCount( IntPtr mpInstance );
        IntPtr  PlayerAudioGetTrackDescription( IntPtr mpInstance );
        void    PlayerAudioTrackDescriptionRelease( IntPtr trackDescription );

        Int32   PlayerAudioGetTrack( IntPtr mpInstance );
        Int32   PlayerAudioSetTrack( IntPtr mpInstance, Int32 audioIndex );
    }
}
