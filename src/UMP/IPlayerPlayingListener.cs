/*
 * Single parameterless callback for when the player is playing.
 */
namespace UMP
{
    public interface IPlayerPlayingListener
    {
        void OnPlayerPlaying();
    }
}
