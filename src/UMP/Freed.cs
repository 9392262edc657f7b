/*
 * One native pointer field, Md; an IntPtr holds an address, not a managed object.
 */
using System;

namespace UMP
{
    namespace Wrappers
    {
        internal struct Freed
        {
            public IntPtr Md;
        }
    }

}
