/*
 * Single parameterless callback for when the player is stopped.
 */
namespace UMP
{
    public interface IPlayerStoppedListener
    {
        void OnPlayerStopped();
    }
}
