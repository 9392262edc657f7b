/*
 * One native pointer field, Item, held as an IntPtr.
 */
using System;

namespace UMP
{
    namespace Wrappers
    {
        internal struct ListPlayerNextItemSet
        {
            public IntPtr Item;
        }
    }
}
