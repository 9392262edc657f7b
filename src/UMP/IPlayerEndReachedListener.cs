/*
 * Single parameterless callback for when playback reaches its end.
 */
namespace UMP
{
    public interface IPlayerEndReachedListener
    {
        void OnPlayerEndReached();
    }
}
