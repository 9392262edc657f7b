/*
 * Two 32-bit fields, Channels and Rate, for an audio track.
 */
using System;

namespace UMP
{
    namespace Wrappers
    {
        internal struct AudioTrackInfo
        {
            public Int32 Channels;
            public Int32 Rate;
        }
    }

}
