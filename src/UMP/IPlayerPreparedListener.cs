/*
 * Single callback that receives the prepared video as a Texture2D.
 */
using UnityEngine;

namespace UMP
{
    public interface IPlayerPreparedListener
    {
        void OnPlayerPrepared( Texture2D videoTexture );
    }
}
