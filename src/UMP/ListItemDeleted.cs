/*
 * Pairs a native item pointer with its 32-bit index.
 */
using System;

namespace UMP
{
    namespace Wrappers
    {
        internal struct ListItemDeleted
        {
            public IntPtr   Item;
            public Int32    Index;
        }
    }
}
