/*
 * One 64-bit field, NewDuration, wide enough for values beyond the Int32 range.
 */
using System;

namespace UMP
{
    namespace Wrappers
    {
        internal struct DurationChanged
        {
            public Int64 NewDuration;
        }
    }

}
