/*
 * Single parameterless callback for when the player is opening.
 */
namespace UMP
{
    public interface IPlayerOpeningListener
    {
        void OnPlayerOpening();
    }
}
