/*
 * Native subtitle calls keyed by an IntPtr player instance; every method returns Int32 except
 * PlayerSpuGetDescription, which returns an IntPtr, and PlayerSpuSetFile takes a string path.
 */
using System;


namespace UMP.Wrappers
{
    internal interface IPlayerWrapperSpu
    {
        Int32   PlayerSpuGetCount( IntPtr mpInstance );
        IntPtr  PlayerSpuGetDescription( IntPtr mpInstance );

        Int32   PlayerSpuGet( IntPtr mpInstance );
        Int32   PlayerSpuSet( IntPtr mpInstance, Int32 spuIndex );
        Int32   PlayerSpuSetFile( IntPtr mpInstance, string path );
    }
}
