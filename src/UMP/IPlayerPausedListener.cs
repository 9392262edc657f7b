/*
 * Single parameterless callback for when the player is paused.
 */
namespace UMP
{
    public interface IPlayerPausedListener
    {
        void OnPlayerPaused();
    }
}
