/*
 * Single callback that receives a path and an isPreparing flag.
 */
using UnityEngine;

namespace UMP
{
    public interface IPathPreparedListener
    {
        void OnPathPrepared( string path, bool isPreparing );
    }
}
