/*
 * Carries an event type, a raw native pointer and a media descriptor union.
 */
using System;
using UMP.Descriptor;

namespace UMP
{
    namespace Wrappers
    {
        internal struct EventStruct
        {
            public EventTypes Type;
            public IntPtr PObj;

            public MediaDescriptorUnion MediaDescriptor;
        }
    }

}
