/*
 * Single callback that receives the new playback position as a float.
 */
namespace UMP
{
    public interface IPlayerPositionChangedListener
    {
        void OnPlayerPositionChanged( float position );
    }
}
